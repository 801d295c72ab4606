/*
 * Groups the parameter enumerations for optimization, result filtering, measurement conditions and
 * weight tables as nested types of one static class, so callers write
 * AcropolisParameterEnumerations.Geometries and similar.
 */
namespace JaltaVan.VALTETIA.Acropolis {
	public static class AcropolisParameterEnumerations {
		#region enumerations

		#region optimization

		public enum CoreOptNumericalDerivativeMethods { Fast, Normal, Precise, Invalid, MathNetNumerics }

		#endregion optimization

		#region results
		public enum ExcludeReflectionOnlys { All, Recipes, Colors, None, Invalid }
		#endregion results

		#region measurements
		/// <summary>
		/// Code_0_45_or_45_0 is an alias that shares D450's value 1, so the two names compare
		/// equal.
		/// </summary>
		public enum Geometries { D8Sci, D450, Vis, Invalid, Code_0_45_or_45_0 = D450 }
		public enum IlluminantObservers { D6510, A10, Invalid }

		internal enum SampleGlossIndicatorInternal { Low = -1, Medium = -2, High = -3, ByValue = -4, Invalid = -5 }

		/// <summary>
		/// Low, Medium and High copy their values (-1, -2, -3) from the internal enum, so a cast
		/// between the two keeps those three meanings; ByValue has no public counterpart, and
		/// Invalid is -99 here but -5 in the internal enum.
		/// </summary>
		public enum SampleGlossIndicators { Low = (int)SampleGlossIndicatorInternal.Low,
											Medium = (int)SampleGlossIndicatorInternal.Medium,
											High = (int)SampleGlossIndicatorInternal.High,
                                            Invalid = -99 }
		#endregion measurements

		#region weights
		public enum WeightTableTypes { Internal, External, Invalid, FirstTable = Internal }

		#endregion weights

		#endregion enumerations
	}
}
