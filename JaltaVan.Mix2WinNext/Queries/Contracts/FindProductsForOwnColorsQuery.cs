/*
 * Query for the products used by a brand's own colours; the nullable customer id lets the query be
 * built with or without a customer.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the products of the own colours.
    /// </summary>
    public class FindProductsForOwnColorsQuery : IQuery<IList<Product>>
    {
        public FindProductsForOwnColorsQuery(ExtendedBrand brand, int? customerId)
        {
            this.Brand = brand;
            this.CustomerId = customerId;
        }

        public ExtendedBrand Brand { get; }

        public int? CustomerId { get; }
    }
}
