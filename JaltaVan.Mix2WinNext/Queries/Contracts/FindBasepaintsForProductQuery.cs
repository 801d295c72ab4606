namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the base paints of a product.
    /// </summary>
    public class FindBasepaintsForProductQuery : BrandQuery<List<ProductBasepaint>>
    {
        /// <summary>
        /// Derives from BrandQuery, so the brand is read from the base class property and not from
        /// a Brand property of its own.
        /// </summary>
        public FindBasepaintsForProductQuery(ExtendedBrand extendedBrand, Product product)
            : base(extendedBrand)
        {
            this.Product = product;
        }

        public Product Product { get; }
    }
}
