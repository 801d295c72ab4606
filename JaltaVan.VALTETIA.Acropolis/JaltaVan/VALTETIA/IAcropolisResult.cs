/*
 * Result contract: a settable success flag plus lists of recipes and collection colors.
 */
using System.Collections.Generic;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA {
	public interface IAcropolisResult {
		#region properties 
		bool Succeeded { get; set; }
		List<IRecipe> Recipes { get; set; }
		List<IColorCollectionInfo> Colors { get; set; }
		#endregion
	}
}
