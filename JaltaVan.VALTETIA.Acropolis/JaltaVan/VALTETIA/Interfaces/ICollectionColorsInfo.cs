/*
 * Internal contract for the collection colors of one brand and product: the colors can be cleared,
 * compared against a measured sample using a weight table type, and filtered by a dEcmc distance.
 */
using System.Collections.Generic;
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.VALTETIA.Acropolis.Results;

namespace JaltaVan.VALTETIA.Interfaces {
	internal interface ICollectionColorsInfo {
		#region properties
		List<IColorCollectionInfo> Colors { get; set;}
		int ColorCount { get; }
		int ProductID { get; set; }
		int BrandID { get; set; }
		#endregion
		#region methods
		void Clear();
		void CalculateDifferences(WeightTableTypes weightTableType, MeasuredSample sample);
		void RemoveDistantColors(double dEcmc);
		#endregion
	}
}
