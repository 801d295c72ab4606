namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the recipes of a brand for a product and colour.
    /// </summary>
    public class FindBrandRecipesQuery : RecipeQuery, IQuery<IList<Recipe>>
    {
        /// <summary>
        /// Every input goes straight to RecipeQuery. This type only adds the IQuery contract that
        /// returns a list of recipes.
        /// </summary>
        public FindBrandRecipesQuery(ExtendedBrand selectedBrand, Product selectedProduct, BrandColorCollection colorCollection, FoundColor selectedColor)
            : base(selectedBrand, selectedProduct, colorCollection, selectedColor)
        {
        }
    }
}
