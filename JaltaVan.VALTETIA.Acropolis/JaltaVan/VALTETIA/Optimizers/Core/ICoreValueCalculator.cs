namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Define interface to calc value
  /// </summary>
  public interface ICoreValueCalculator {
    /// <summary>
    /// Calc value from param
    /// </summary>
    /// <param name="amounts"></param>
    /// <returns></returns>
    double CalculateValue( double[] amounts );
    /// <summary>
    /// Calc value from param with flag used in log for result
    /// </summary>
    /// <param name="amounts"></param>
    /// <param name="log"></param>
    /// <returns></returns>
    double CalculateValue( double[] amounts, bool log );
  }
}
