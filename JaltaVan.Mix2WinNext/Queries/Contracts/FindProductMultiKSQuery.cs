namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the multi K/S data of a product for a substrate.
    /// </summary>
    public class FindProductMultiKSQuery : BrandQuery<ProductBasepaintMultiKS>
    {
        /// <summary>
        /// Keyed by substrate rather than by base paint, unlike the K/S query; the brand goes to
        /// the base query.
        /// </summary>
        public FindProductMultiKSQuery(ExtendedBrand extendedBrand, Product product, Substrate substrate)
            : base(extendedBrand)
        {
            this.Product = product;
            this.Substrate = substrate;
        }

        public Product Product { get; }

        public Substrate Substrate { get; }
    }
}
