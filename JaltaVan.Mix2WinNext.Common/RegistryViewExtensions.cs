namespace JaltaVan.Mix2WinNext.Common
{
  using Microsoft.Win32;

  /// <summary>
  /// Registry extension methods.
  /// </summary>
  public static class RegistryViewExtensions
  {
    /// <summary>
    /// Opens HKEY_LOCAL_MACHINE\SOFTWARE\<paramref name="subKey"/> in the registry view.
    /// </summary>
    /// <returns><c>true</c> when the key exists.</returns>
    public static bool TryGetSoftwareRegistryKey(this RegistryView registryView, string subKey, out RegistryKey registryKey, bool writable)
    {
      // Disposing the base key leaves the opened sub key usable; the caller owns registryKey and
      // must dispose it.
      using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
      {
        // OpenSubKey gives null when the key is missing, which makes the method return false.
        registryKey = baseKey.OpenSubKey(@"SOFTWARE\" + subKey, writable);
      }

      return registryKey != null;
    }

    /// <summary>
    /// Reads a string value of HKEY_LOCAL_MACHINE\SOFTWARE\<paramref name="subKey"/> in the registry view.
    /// </summary>
    /// <returns><c>true</c> when the key exists.</returns>
    public static bool TryGetSoftwareRegistryKeyFieldValue(this RegistryView registryView, string subKey, string name, out string value)
    {
      value = null;
      if (!registryView.TryGetSoftwareRegistryKey(subKey, out var registryKey, false))
      {
        return false;
      }

      using (registryKey)
      {
        // true with a null value means the key exists but has no value of that name.
        value = registryKey.GetString(name, null);
      }

      return true;
    }

    /// <summary>
    /// Gets a value of the key as string, or the default when it is absent.
    /// </summary>
    public static string GetString(this RegistryKey key, string name, string defaultValue)
    {
      // A non-string value such as a DWORD comes back as its ToString text.
      return key.GetValue(name, defaultValue)?.ToString();
    }

    /// <summary>
    /// Gets a value of the key as integer, or the default when it is absent or no integer.
    /// </summary>
    public static int GetInt(this RegistryKey key, string name, int defaultValue)
    {
      // A DWORD or a numeric string both parse; a missing value or any other text gives
      // defaultValue.
      return int.TryParse(key.GetValue(name)?.ToString(), out var value) ? value : defaultValue;
    }
  }
}
