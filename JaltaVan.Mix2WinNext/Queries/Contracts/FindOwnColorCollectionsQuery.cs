/*
 * Query for the own colour collections of a brand; the brand is fixed at construction, while
 * customer, product, colour and collection name are optional filters set afterwards and stay null
 * until assigned.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the own colour collections.
    /// </summary>
    public class FindOwnColorCollectionsQuery : IQuery<IList<BrandColorCollection>>
    {
        public FindOwnColorCollectionsQuery(ExtendedBrand brand)
        {
            this.Brand = brand;
        }

        public ExtendedBrand Brand { get; }

        public int? CustomerId { get; set; }

        public int? ProductId { get; set; }

        public int? ColorId { get; set; }

        public string BrandColorCollectionName { get; set; }
    }
}
