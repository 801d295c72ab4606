namespace JaltaVan.Mix2WinNext.Common.ColorSpaces
{
  /// <summary>
  /// The light reflectance value (LRV) of a color.
  /// </summary>
  public class LightReflectanceValue
  {
    /// <summary>
    /// No range check; the value is kept as given.
    /// </summary>
    public LightReflectanceValue(double value)
    {
      this.Value = value;
    }

    public double Value { get; }
  }
}
