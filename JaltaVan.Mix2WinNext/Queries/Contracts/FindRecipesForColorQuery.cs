/*
 * Adds no members of its own; brand, product, collection and colour are handed to the RecipeQuery
 * base, and the class only adds the IQuery declaration for a list of Recipe.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the recipes of a colour.
    /// </summary>
    public class FindRecipesForColorQuery : RecipeQuery, IQuery<IList<Recipe>>
    {
        public FindRecipesForColorQuery(ExtendedBrand selectedBrand, Product selectedProduct, BrandColorCollection colorCollection, FoundColor selectedColor)
            : base(selectedBrand, selectedProduct, colorCollection, selectedColor)
        {
        }
    }
}
