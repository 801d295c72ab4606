/*
 * Contract for in-shop calculation. Two async queries return base paint names and a recipe, next
 * to a synchronous check of whether the calculation applies.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public interface IInShopCalculator
    {
        Task<IList<string>> GetBasePaintsAsync(FindBrandRecipesQuery query);
        Task<RecipeDTO> GetRecipeAsync(GetRecipeWithBrandColorantsQuery query);
        /// <summary>
        /// Decides whether in-shop calculation applies to this combination of brand, product, color
        /// collection and found color; it is synchronous, unlike the two lookups.
        /// </summary>
        bool ShouldUseInshopCalculation(
            ExtendedBrand brand,
            Product product,
            BrandColorCollection colorCollection,
            FoundColor color);
    }
}
