/*
 * Asks for the recipes of several flattened collection colours at once for one brand and product,
 * returning a flat list of Recipe.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the recipes of several colours for a product.
    /// </summary>
    public class FindRecipesForColorsQuery : IQuery<IList<Recipe>>
    {
        public FindRecipesForColorsQuery(ExtendedBrand brand, Product product, IList<FlattenedColorCollectionColor> colors)
        {
            this.Brand = brand;
            this.Product = product;
            // The colour list is stored by reference, so later changes the caller makes to it show
            // through Colors.
            this.Colors = colors;
        }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }

        public IList<FlattenedColorCollectionColor> Colors { get; }
    }
}
