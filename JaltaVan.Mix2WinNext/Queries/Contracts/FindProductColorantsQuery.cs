/*
 * Same shape as the constraints query: a BrandQuery holding one product id, but declaring a List
 * of ProductColorant as its result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colorants of a product.
    /// </summary>
    public class FindProductColorantsQuery : BrandQuery<List<ProductColorant>>
    {
        public FindProductColorantsQuery(ExtendedBrand extendedBrand, int productId)
            : base(extendedBrand)
        {
            this.ProductId = productId;
        }

        public int ProductId { get; }
    }
}
