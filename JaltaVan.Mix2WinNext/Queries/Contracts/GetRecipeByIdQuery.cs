/*
 * Asks for one recipe by id, with brand colorants, within the brand, product, colour collection
 * and colour kept by RecipeQuery.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    /// <summary>
    /// Query to get a recipe by its id.
    /// </summary>
    public class GetRecipeByIdQuery : RecipeQuery, IQuery<RecipeWithBrandColorants>
    {
        public GetRecipeByIdQuery(ExtendedBrand selectedBrand, Product selectedProduct, BrandColorCollection colorCollection, FoundColor selectedColor, int recipeId)
            : base(selectedBrand, selectedProduct, colorCollection, selectedColor)
        {
            // The recipe id is the only value this query adds to those RecipeQuery holds.
            this.RecipeId = recipeId;
        }

        public int RecipeId { get; }
    }
}
