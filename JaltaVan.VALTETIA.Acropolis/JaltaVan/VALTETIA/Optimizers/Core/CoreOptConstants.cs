namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Shared numeric limits and output formatting for the optimizer core.
  /// </summary>
  internal class CoreOptConstants {
    private CoreOptConstants() { }
    /// <summary>
    /// Stands for an unbounded value while staying just below the largest double, so arithmetic on
    /// it stays finite.
    /// </summary>
    internal const double INFINITE = 1e+308;
    /// <summary>
    /// The three sections cover positive, negative and zero values, and the leading space lines
    /// positives up with negatives.
    /// </summary>
    internal const string NUMBERFORMAT = " 0.00E+00;-0.00E+00; 0.00E+00";
  }
  /// <summary>
  /// Status of retur after calc optimal values
  /// </summary>
  public enum CoreOptReturnCodes {
    /// <summary>
    /// Internal error
    /// </summary>
    retInternalError = -666,
    /// <summary>
    /// Constraint violation
    /// </summary>
    retConstraintViolation = -2,
    /// <summary>
    /// Hessian not positive definite
    /// </summary>
    retHessianNotPD = -1,
    /// <summary>
    /// Undefined
    /// </summary>
    retUndefined = 0,
    /// <summary>
    /// Minimum found
    /// </summary>
    retMinimumFound = 1,
    /// <summary>
    /// No result anymore
    /// </summary>
    retNoImprovement = 2,
    /// <summary>
    /// Iteration limit has reached
    /// </summary>
    retIterationLimitReached = 3,
    /// <summary>
    /// Not found Degree Of Freedom
    /// </summary>
    retNoDoFLeft = 4

  }
}
