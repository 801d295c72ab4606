/*
 * Asks for the recipe of an own colour, with brand colorants, using the brand, product, colour
 * collection and colour that RecipeQuery holds.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    /// <summary>
    /// Query to get the recipe of an own colour.
    /// </summary>
    public class GetOwnColorsRecipeQuery : RecipeQuery, IQuery<RecipeWithBrandColorants>
    {
        /// <summary>
        /// Adds no value of its own; only its type sets it apart.
        /// </summary>
        public GetOwnColorsRecipeQuery(ExtendedBrand selectedBrand, Product selectedProduct, BrandColorCollection colorCollection, FoundColor selectedColor)
            : base(selectedBrand, selectedProduct, colorCollection, selectedColor)
        {
        }
    }
}
