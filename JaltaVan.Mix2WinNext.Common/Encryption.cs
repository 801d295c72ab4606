namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Security.Cryptography;
  using System.Text;

  /// <summary>
  /// Encrypts values with the machine's data protection (DPAPI, local machine scope) as base64 text.
  /// </summary>
  public static class Encryption
  {
    /// <summary>
    /// Encrypts a value.
    /// </summary>
    public static string Encrypt(string value)
    {
      // LocalMachine scope means any account on this machine can decrypt the result. Text
      // encrypted on another machine does not decrypt here.
      return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.LocalMachine));
    }

    /// <summary>
    /// Decrypts a value <see cref="Encrypt"/> made.
    /// </summary>
    public static string Decrypt(string value)
    {
      // Throws FormatException for text that is not base64, and CryptographicException for data
      // not protected on this machine.
      return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.LocalMachine));
    }
  }
}
