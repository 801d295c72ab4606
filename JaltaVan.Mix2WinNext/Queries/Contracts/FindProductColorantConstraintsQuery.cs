/*
 * Brand-scoped query based on BrandQuery that asks for the colorant constraints of one product,
 * given by id, and returns a List of ProductColorantConstraint.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colorant constraints of a product.
    /// </summary>
    public class FindProductColorantConstraintsQuery : BrandQuery<List<ProductColorantConstraint>>
    {
        public FindProductColorantConstraintsQuery(ExtendedBrand extendedBrand, int productId)
            : base(extendedBrand)
        {
            this.ProductId = productId;
        }

        public int ProductId { get; }
    }
}
