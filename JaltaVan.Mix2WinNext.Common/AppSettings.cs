namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Configuration;
  using System.Globalization;
  using System.IO;

  /// <summary>
  /// The application's folders and constants, read from the application configuration (appSettings).
  /// </summary>
  public static class AppSettings
  {
    #region Properties

    /// <summary>Gets or sets a value indicating whether the application runs in training mode (nothing is dispensed or saved).</summary>
    public static bool TrainingMode { get; set; } = bool.Parse(Read("TrainingMode", "false"));

    /// <summary>Gets the application's data root folder.</summary>
    public static string Folder => Read("Folder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mix2WinNext"));

    /// <summary>Gets the folder of the database files.</summary>
    public static string DataFolder => Path.Combine(Folder, "Data");

    /// <summary>Gets the folder of the database backups.</summary>
    public static string DbBackupFolder => Path.Combine(Folder, "Backup");

    /// <summary>Gets the folder of the temporary files.</summary>
    public static string TempFilesFolder => Path.Combine(Folder, "Temp");

    /// <summary>Gets the folder of the log files.</summary>
    public static string LogFolder => Path.Combine(Folder, "Logs");

    /// <summary>Gets the name of the graphics folder (in the installation source and under <see cref="Folder"/>).</summary>
    public static string Graphics => "Graphics";

    /// <summary>Gets the graphics folder.</summary>
    public static string GraphicsFolder => Path.Combine(Folder, Graphics);

    /// <summary>Gets the folder of the spectro graphics.</summary>
    public static string SpectroGraphicsFolder => Path.Combine(GraphicsFolder, "Spectro");

    /// <summary>Gets the folder of the spectro plate calibration references.</summary>
    public static string PlateCalRefFolder => Path.Combine(Folder, "PlateCalRef");

    /// <summary>Gets the marketing folder.</summary>
    public static string MarketingFolder => Path.Combine(Folder, "Marketing");

    /// <summary>Gets the promotion folder.</summary>
    public static string PromoFolder => Path.Combine(Folder, "Promo");

    /// <summary>Gets the folder watched for partial updates.</summary>
    public static string PartialUpdatesFolder => Path.Combine(Folder, "PartialUpdates");

    /// <summary>Gets the folder of the processed partial updates.</summary>
    public static string PartialUpdateProcessed => Path.Combine(PartialUpdatesFolder, "Processed");

    /// <summary>Gets the folder of the failed partial updates.</summary>
    public static string PartialUpdateFailed => Path.Combine(PartialUpdatesFolder, "Failed");

    /// <summary>Gets the folder watched for external dispense requests.</summary>
    public static string DispenseRequestsFolder => Path.Combine(Folder, "DispenseRequests");

    /// <summary>Gets the folder of the processed dispense requests.</summary>
    public static string DispenseRequestsProcessedFolder => Path.Combine(DispenseRequestsFolder, "Processed");

    /// <summary>Gets the folder of the failed dispense requests.</summary>
    public static string DispenseRequestsFailedFolder => Path.Combine(DispenseRequestsFolder, "Failed");

    /// <summary>Gets the extension of the database backup files.</summary>
    public static string BackupFileExtension => ".bak";

    /// <summary>Gets the password of the brand output zip files.</summary>
    public static string ZipFilePassword => SecureConfigManager.GetDecryptedValue("EncryptedBrandOutputPassword");

    /// <summary>Gets the fraction shots are rounded to.</summary>
    public static double ShotRoundingFraction => double.Parse(Read("ShotRoundingFraction", "0.01"), CultureInfo.InvariantCulture);

    /// <summary>Gets the number of digits shots are shown with.</summary>
    public static int ShotNumberOfDigits => int.Parse(Read("ShotNumberOfDigits", "2"), CultureInfo.InvariantCulture);

    /// <summary>Gets the id of the shop assistant the deliveries are booked on, if configured.</summary>
    public static int? ShopAssistantId => int.TryParse(Read("ShopAssistantId", null), out var id) ? id : (int?)null;

    /// <summary>Gets the name of the shop assistant.</summary>
    public static string ShopAssistantName => Read("ShopAssistantName", null);

    #endregion

    #region Methods

    /// <summary>
    /// Every property except TrainingMode calls this on each access, so a refreshed configuration
    /// shows at once, and a value that does not parse throws at the caller reading it. TrainingMode
    /// is parsed once, when the class is first used; anything but true or false then throws
    /// TypeInitializationException, and the setter overrides the configuration for the rest of the
    /// process. ShotRoundingFraction is parsed with the invariant culture, so it must be written as
    /// "0.01", not "0,01". ShotNumberOfDigits must lie in 0 to 15, the range Math.Round accepts in
    /// RoundToShotFraction.
    /// </summary>
    private static string Read(string key, string defaultValue)
    {
      // Only a missing key takes the default. A key that is present but empty returns that empty
      // text, which int.TryParse turns into a null ShopAssistantId and which bool.Parse rejects.
      return ConfigurationManager.AppSettings[key] ?? defaultValue;
    }

    #endregion
  }
}
