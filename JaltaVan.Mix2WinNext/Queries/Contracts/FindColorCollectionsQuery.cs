/*
 * Query for a brand's colour collections; only the brand is fixed at construction, while product,
 * colour, collection name, search text and colour count are optional filters set afterwards.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colour collections of a brand.
    /// </summary>
    public class FindColorCollectionsQuery : IQuery<IList<BrandColorCollection>>
    {
        public FindColorCollectionsQuery(ExtendedBrand brand)
        {
            this.Brand = brand;
        }

        public ExtendedBrand Brand { get; }

        public int? ProductId { get; set; }

        public int? ColorId { get; set; }

        public string BrandColorCollectionName { get; set; }

        public string Search { get; set; }

        /// <summary>
        /// TakeColors is a plain int, so it stays 0 unless a caller sets it.
        /// </summary>
        public int TakeColors { get; set; }
    }
}
