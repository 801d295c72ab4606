namespace JaltaVan.Mix2WinNext.Common.Interfaces
{
  /// <summary>
  /// Generates guid passwords (unique color numbers).
  /// </summary>
  public interface IGuidPasswordFactory
  {
    /// <summary>
    /// Failing to find an unused password is reported with GuidPasswordException.
    /// </summary>
    GuidPassword Generate(string prefix);

    bool ContainsUniqueColorProperties(IUniqueColorProperties uniqueColorProperties);
  }
}
