/*
 * Abstract base holding the selection shared by recipe queries: brand, product, color collection
 * and found color. Its constructor stores all four without checks.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    public abstract class RecipeQuery
    {
        public RecipeQuery(
            ExtendedBrand selectedBrand,
            Product selectedProduct,
            BrandColorCollection colorCollection,
            FoundColor selectedColor)
        {
            Brand = selectedBrand;
            Color = selectedColor;
            Product = selectedProduct;
            ColorCollection = colorCollection;
        }

        /// <summary>
        /// Unlike the other three properties, Brand has a public setter, so it can be replaced
        /// after construction.
        /// </summary>
        public ExtendedBrand Brand { get; set; }

        public FoundColor Color { get; }

        public Product Product { get; }

        public BrandColorCollection ColorCollection { get; }
    }
}
