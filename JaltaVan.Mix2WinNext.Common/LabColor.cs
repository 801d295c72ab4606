namespace JaltaVan.Mix2WinNext.Common
{
  /// <summary>
  /// A CIELAB color (D65).
  /// </summary>
  public class LabColor
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LabColor"/> class.
    /// </summary>
    /// <param name="lab">L*, a* and b*.</param>
    public LabColor(double[] lab)
    {
      // lab needs at least three items in L*, a*, b* order; extra items are ignored.
      this.L = lab[0];
      this.A = lab[1];
      this.B = lab[2];
    }

    public double L { get; }

    public double A { get; }

    public double B { get; }
  }
}
