namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Params for Numeric Calc
  /// </summary>
  public enum NumericalDerivMethods {
    /// <summary>
    /// Fast
    /// </summary>
    Fast,
    /// <summary>
    /// Normal
    /// </summary>
    Normal,
    /// <summary>
    /// Precise
    /// </summary>
    Precise
  }
}
