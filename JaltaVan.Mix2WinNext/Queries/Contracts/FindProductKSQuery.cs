namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the K/S data of a product base paint.
    /// </summary>
    public class FindProductKSQuery : BrandQuery<ProductBasepaintKS>
    {
        /// <summary>
        /// The product and the base paint are passed as entities, not ids; the brand goes to the
        /// base query.
        /// </summary>
        public FindProductKSQuery(ExtendedBrand extendedBrand, Product product, ProductBasepaint productBasepaint)
            : base(extendedBrand)
        {
            this.Product = product;
            this.ProductBasepaint = productBasepaint;
        }

        public Product Product { get; }

        public ProductBasepaint ProductBasepaint { get; }
    }
}
