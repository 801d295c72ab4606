/*
 * Declares an internal list of recipes carrying one brand ID and product ID, clearable as a whole.
 */
using System.Collections.Generic;

namespace JaltaVan.VALTETIA.Interfaces
{
    internal interface IRecipeCollection
    {
        int BrandID { get; set; }
        int ProductID { get; set; }

        int RecipeCount { get; }

        List<IRecipe> Recipes { get; set; }

        void Clear();
    }
}
