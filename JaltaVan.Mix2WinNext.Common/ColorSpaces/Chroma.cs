namespace JaltaVan.Mix2WinNext.Common.ColorSpaces
{
  /// <summary>
  /// The chroma (C*) of a color.
  /// </summary>
  public class Chroma
  {
    /// <summary>
    /// No range check; the value is kept as given.
    /// </summary>
    public Chroma(double value)
    {
      this.Value = value;
    }

    public double Value { get; }
  }
}
