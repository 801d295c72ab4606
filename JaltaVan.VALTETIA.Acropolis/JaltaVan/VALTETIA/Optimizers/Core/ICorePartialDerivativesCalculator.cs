namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Define interface for calc gradient
  /// </summary>
  public interface ICorePartialDerivativesCalculator {
    /// <summary>
    /// Calc gradient
    /// </summary>
    /// <param name="amounts"></param>
    /// <returns></returns>
    double[] GetGradient( double[] amounts );
  }
}
