namespace JaltaVan.Mix2WinNext.Common
{
  /// <summary>
  /// Application constants.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// The brand database owner type of the JaltaVan (brand owner's) colors.
    /// </summary>
    public const int JaltaVanOwnerTypeId = 1;
  }
}
