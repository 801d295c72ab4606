namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get a base paint of a product by its name.
    /// </summary>
    public class GetProductBasepaintQueryAsync : BrandQuery<ProductBasepaint>
    {
        /// <summary>
        /// The brand goes to BrandQuery; the product is found by id and the base paint by name.
        /// </summary>
        public GetProductBasepaintQueryAsync(ExtendedBrand extendedBrand, int productId, string productBasepaintName)
            : base(extendedBrand)
        {
            this.ProductId = productId;
            this.ProductBasepaintName = productBasepaintName;
        }

        public int ProductId { get; }

        public string ProductBasepaintName { get; }
    }
}
