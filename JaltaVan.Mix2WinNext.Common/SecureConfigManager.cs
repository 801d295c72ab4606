namespace JaltaVan.Mix2WinNext.Common
{
  using System.Configuration;

  /// <summary>
  /// Reads encrypted values from the application configuration (appSettings). A value is stored as the base64 text of
  /// its UTF-8 bytes protected with the machine's data protection (see <see cref="Encryption"/>).
  /// </summary>
  public static class SecureConfigManager
  {
    #region Methods

    /// <summary>
    /// Gets the decrypted value of a configuration key.
    /// </summary>
    /// <param name="key">The appSettings key.</param>
    /// <returns>The decrypted value; empty when the key is not configured (callers use the value as is).</returns>
    public static string GetDecryptedValue(string key)
    {
      // Only a missing key short-circuits to string.Empty; any configured value, even empty text,
      // goes to Encryption.Decrypt.
      var value = ConfigurationManager.AppSettings[key];
      return value == null ? string.Empty : Encryption.Decrypt(value);
    }

    #endregion
  }
}
