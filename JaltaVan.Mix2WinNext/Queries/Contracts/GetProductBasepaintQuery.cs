namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get a base paint of a product by its name.
    /// </summary>
    public class GetProductBasepaintQuery : IQuery<ProductBasepaint>
    {
        /// <summary>
        /// Takes the product entity; the async variant takes only the product id and derives from
        /// BrandQuery instead.
        /// </summary>
        public GetProductBasepaintQuery(ExtendedBrand brand, Product product, string basePaintName)
        {
            this.Brand = brand;
            this.Product = product;
            this.BasePaintName = basePaintName;
        }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }

        public string BasePaintName { get; }
    }
}
