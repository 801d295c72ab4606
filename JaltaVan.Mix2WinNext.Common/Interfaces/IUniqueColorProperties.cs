namespace JaltaVan.Mix2WinNext.Common.Interfaces
{
  /// <summary>
  /// The properties that make a custom color unique.
  /// </summary>
  public interface IUniqueColorProperties
  {
    /// <summary>
    /// These two values are what ContainsUniqueColorProperties receives to compare.
    /// </summary>
    string ColorNumber1 { get; }

    string Comment { get; }
  }
}
