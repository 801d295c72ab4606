/*
 * Pairs an optimization success flag with its residual variance.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO {
	internal struct ExecuteOptimizationResult {
		internal bool Succeeded;
		internal double ResidualVariance;
	}
}
