using System;
namespace JaltaVan.VALTETIA.Optimizers.Core {
  /// <summary>
  /// Flag for Array params
  /// </summary>
  public enum ConstraintParams {
    /// <summary>
    /// Only Constants
    /// </summary>
    ConstrainedParms,
    /// <summary>
    /// Unconstants
    /// </summary>
    UnconstrainedParms,
    /// <summary>
    /// All params
    /// </summary>
    AllParms
  }
}
