namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Options for Optimizer obj
  /// Specify settings that control the optimization procedure.
  /// </summary>
  public struct CoreOptSettings {
    /// <summary>
    /// Iteration limit . number of iterations excluded finite difference Hessian iterations
    /// </summary>
    public int MaxIterations { get; set; }
    /// <summary>
    /// Method for numerical change in gradient computation
    /// </summary>
    public NumericalDerivMethods NumericalDerivativeMethod { get; set; }
    /// <summary>
    /// Iteration will stop when the relative change in value of the objective function is less than convergence
    /// </summary>
    public double Convergence { get; set; }
    /// <summary>
    /// Minimum value of parameter change for stop opt
    /// </summary>
    public double MinimumParameterChange { get; set; }
    /// <summary>
    /// Maximum value of parameters change for stop opt
    /// </summary>
    public double MaximumParameterChange { get; set; }
    /// <summary>
    /// Minimum value of function change for stop opt
    /// </summary>
    public double MinimumFunctionChange { get; set; }
    /// <summary>
    /// Minimum value of slope when active constraint for stop opt
    /// </summary>
    public double MinimumSlope { get; set; }
    /// <summary>
    /// Required precision with which active constraints are located (relative to parameter range).
    /// Active constraint:
    ///   set this number at least 1e-4 greater than the MinimumParameterChange.
    ///   It not need to set this too small, because than there will only be noise computed;
    ///   don't use active constraints if not needed.
    /// </summary>
    public double ConstraintTolerance { get; set; }
    /// <summary>
    /// Set this value to greater than 1 if you accept the extra iterations involved for more robustness.
    /// This may need "some tuning" but usually first iteration is enough.
    /// </summary>
    public double HessianScale { get; set; }
    /// <summary>
    /// Scale of the objective function
    /// </summary>
    public double FunctionScale { get; set; }
    /// <summary>
    /// Complexity of the objective function
    /// </summary>
    public double FunctionComplexity { get; set; }
    /// <summary>
    /// Automatic SD setting
    /// </summary>
    public bool AutoSD { get; set; }
  }
}
