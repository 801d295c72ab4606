/*
 * Pairs a brand with a product entity, not an id, as the input for a query that returns a list of
 * Remark entries for that product.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get the remarks of a product.
    /// </summary>
    public class FindProductsRemarksQuery : IQuery<IList<Remark>>
    {
        public FindProductsRemarksQuery(ExtendedBrand brand, Product product)
        {
            this.Brand = brand;
            this.Product = product;
        }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }
    }
}
