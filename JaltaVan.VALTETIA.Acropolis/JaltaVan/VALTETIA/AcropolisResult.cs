/*
 * Holds the outcome of a search: a success flag plus recipe and color lists, which start non-null
 * because missing inputs are replaced with empty lists.
 */
using System.Collections.Generic;

using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Acropolis.Results;

namespace JaltaVan.VALTETIA
{
    internal class AcropolisResult : IAcropolisResult
    {
        public AcropolisResult()
        {
            Recipes = new List<IRecipe>();
            Colors = new List<IColorCollectionInfo>();
        }
        internal AcropolisResult(bool succeeded, IRecipeCollection recipes = null, ICollectionColorsInfo colors = null)
        {
            Recipes = new List<IRecipe>();
            Colors = new List<IColorCollectionInfo>();

            Succeeded = succeeded;

            // The given lists are stored by reference, not copied.
            if (recipes != null && recipes.Recipes != null)
            {
                Recipes = recipes.Recipes;
            }

            if (colors != null && colors.Colors != null)
            {
                Colors = colors.Colors;
            }
        }

        public bool Succeeded { get; set; }
        public List<IRecipe> Recipes { get; set; }
        public List<IColorCollectionInfo> Colors { get; set; }
    }
}
