/*
 * Declares a recipe store. It is connected and then searched by an L, a, b target with a delta
 * array, and it exposes recipe and collection-color lists, paste pricing by id and a base paint
 * price per recipe.
 */
using System.Collections.Generic;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Databases {
	public interface IRecipeDatabase {
		void Connect();
		int FindRecipes(double L, double a, double b, double[] deltas, RecipeRetrievalHints hint);
		int FindColors(double L, double a, double b, double[] deltas);

		#region properties
		IAcropolisParameters Parameters { get; set; }
		bool DisableConstraints { get; set; }

		List<IRecipe> Recipes { get; }
		List<IColorCollectionInfo> Colors { get; }
		Dictionary<int, double> PricingData { get; }
		#endregion

		#region methods
		void EnsurePastePricing(int[] pasteIds, double defaultPrice);
		string DriverAssembly { get; }
		double BasePaintPrice(IRecipe recipe);
		#endregion
	}

	/// <summary>
	/// FindRecipes uses this hint to choose between recipes alone and recipes together with
	/// collection colors; RecipesOnly is 0 and therefore the default.
	/// </summary>
	public enum RecipeRetrievalHints { RecipesOnly
		                             , RecipesAndCollectionColors
	}

}
