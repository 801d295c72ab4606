/*
 * Carries the brand, the product, the base paint and a maximum colorant count for a query whose
 * handler returns an IConstraintsHelper. All of these values are fixed at construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts.Constraints
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// Query to find the recipe constraints of a product base paint.
    /// </summary>
    public class FindConstraintsQuery : BrandQuery<IConstraintsHelper>
    {
        public FindConstraintsQuery(ExtendedBrand extendedBrand, Product product, ProductBasepaint productBasePaint, int maxColorants)
            : base(extendedBrand)
        {
            this.Product = product;
            this.ProductBasePaint = productBasePaint;
            this.MaxColorants = maxColorants;
        }

        public Product Product { get; }

        public ProductBasepaint ProductBasePaint { get; }

        /// <summary>
        /// Stored exactly as passed; this class does not check its range.
        /// </summary>
        public int MaxColorants { get; }
    }
}
