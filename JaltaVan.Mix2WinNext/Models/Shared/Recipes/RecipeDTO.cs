/*
 * Bundles a stored recipe with its calculated counterpart; both start null.
 */
namespace JaltaVan.Mix2WinNext.Models.Shared.Recipes
{
    public class RecipeDTO
    {
        public RecipeWithBrandColorants MixManRecipe { get; set; }

        public CalculatedRecipe CalculatedRecipe { get; set; }
    }
}
