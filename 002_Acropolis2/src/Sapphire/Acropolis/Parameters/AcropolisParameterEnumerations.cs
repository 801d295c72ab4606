namespace JaltaVan.VALTETIA.Acropolis {
	public static class AcropolisParameterEnumerations {
		#region enumerations

		#region optimization

		public enum CoreOptNumericalDerivativeMethods { Fast, Normal, Precise, Invalid }

		#endregion optimization

		#region results
		public enum ExcludeReflectionOnlys { All, Recipes, Colors, None, Invalid }
		#endregion results

		#region measurements
		public enum Geometries { D8Sci, D450, Vis, Invalid}
		public enum IlluminantObservers { D6510, A10, Invalid }

		internal enum SampleGlossIndicatorInternal { Low = -1, Medium = -2, High = -3, ByValue = -4, Invalid = -5 }

		public enum SampleGlossIndicators { Low = (int)SampleGlossIndicatorInternal.Low,
											Medium = (int)SampleGlossIndicatorInternal.Medium,
											High = (int)SampleGlossIndicatorInternal.High,
                                            Invalid = -99 }
		#endregion measurements

		#region weights
		public enum WeightTableTypes { Internal, External, Invalid }

		#endregion weights

		#endregion enumerations
	}
}
