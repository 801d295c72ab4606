namespace JaltaVan.Mix2WinNext.Common
{
  /// <summary>
  /// The outcome of a brand (partial) update. <see cref="Ok"/>, <see cref="UpdatedSuccuss"/> and
  /// <see cref="PartialUpdateSuccessful"/> are the names some callers use for <see cref="Success"/>.
  /// </summary>
  public enum BrandUpdateResults
  {
    /// <summary>
    /// Ok, UpdatedSuccuss and PartialUpdateSuccessful share this value (0), so they compare equal
    /// and ToString may return any of the four names.
    /// </summary>
    Success,
    Ok = Success,
    UpdatedSuccuss = Success,
    PartialUpdateSuccessful = Success,
    NothingToUpdate,
    MajorVersionMismatch,
    MigrationNotExecuted,
    PartialUpdateFailed,
    RestoredBackupSet,
    UpdateCancelled,
    UpdateError,
    NoPermission,
    ErrorFile
  }

  /// <summary>
  /// Extension methods for <see cref="BrandUpdateResults"/>.
  /// </summary>
  public static class BrandUpdateResultsExtensions
  {
    /// <summary>
    /// Gets the translation id of the message that tells the user the result.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="isPartialUpdate"><c>true</c> for a partial update, <c>false</c> for a full brand update.</param>
    public static long GetBrandUpdateResultTranslationId(this BrandUpdateResults result, bool isPartialUpdate = false)
    {
      // The aliases of Success land in the Success case; a case for an alias would not compile, as
      // a duplicate label.
      switch (result)
      {
        case BrandUpdateResults.Success:
          return isPartialUpdate ? Translations.PARTIALUPDATESUCCESFUL : Translations.BRANDUPDATECOMPLETED;
        case BrandUpdateResults.NothingToUpdate:
          return Translations.PARTIALUPDATEALREADYIMPORTED;
        case BrandUpdateResults.MajorVersionMismatch:
          return Translations.MAJORVERSIONMISMATCH;
        case BrandUpdateResults.RestoredBackupSet:
          return Translations.PARTIALUPDATEFAILEDBUTRESTOREATTEMPTED;
        case BrandUpdateResults.UpdateCancelled:
          return Translations.BRANDUPDATEINPROGRESS;
        case BrandUpdateResults.NoPermission:
          return Translations.MIX2WINBRANDNOTFOUND;
        // MigrationNotExecuted, PartialUpdateFailed, UpdateError and ErrorFile have no case of
        // their own and get the generic failure message.
        default:
          return isPartialUpdate ? Translations.PARTIALUPDATEFAILED : Translations.FAILED;
      }
    }
  }
}
