/*
 * Asks for one product of a brand by id, with the brand going to BrandQuery; the result is a
 * Maybe, so a missing product comes back as an empty Maybe.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get a product.
    /// </summary>
    public class GetProductQuery : BrandQuery<Maybe<Product>>
    {
        public GetProductQuery(ExtendedBrand extendedBrand, int productId, bool? excludeForCalculations)
            : base(extendedBrand)
        {
            this.ProductId = productId;
            this.ExcludeForCalculations = excludeForCalculations;
        }

        public int ProductId { get; }

        /// <summary>
        /// Nullable, so a caller can leave this value unset.
        /// </summary>
        public bool? ExcludeForCalculations { get; }
    }
}
