/*
 * Immutable parameter set for searching a brand's colours by text, collections, product, colour
 * ids and customer, with an optional record limit. Both constructors end in the full one, which
 * normalises the id lists and bundles the two ignore flags.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the colours of a brand.
    /// </summary>
    public class FindColorsQuery : IQuery<IList<FoundColor>>
    {
        public FindColorsQuery(ExtendedBrand brand, string search, bool ignoreColorCollection, bool ignoreColorNumberTwo, IEnumerable<int> colorCollectionIds, int? recordLimit, Product product, IEnumerable<int> colorIds, int? customerId)
        {
            this.Brand = brand;
            this.Search = search;
            // A null list becomes an empty sequence, so ColorCollectionIds and ColorIds can be
            // enumerated without a null check.
            this.ColorCollectionIds = colorCollectionIds ?? Enumerable.Empty<int>();
            this.RecordLimit = recordLimit;
            this.Product = product;
            this.ColorIds = colorIds ?? Enumerable.Empty<int>();
            this.CustomerId = customerId;
            this.ColorCollectionColorIgnoreOptions = new ColorCollectionColorIgnoreOptions(ignoreColorCollection, ignoreColorNumberTwo);
        }

        /// <summary>
        /// Passes null search, product and customer. Its id lists come in the opposite order from
        /// the full constructor, colorIds first: (brand, false, false, null, new[] { 3 }, 50) gives
        /// empty ColorIds, ColorCollectionIds { 3 } and RecordLimit 50.
        /// </summary>
        public FindColorsQuery(ExtendedBrand brand, bool ignoreColorCollection, bool ignoreColorNumberTwo, IEnumerable<int> colorIds, IEnumerable<int> colorCollectionIds, int? recordLimit)
            : this(brand, null, ignoreColorCollection, ignoreColorNumberTwo, colorCollectionIds, recordLimit, null, colorIds, null)
        {
        }

        public ColorCollectionColorIgnoreOptions ColorCollectionColorIgnoreOptions { get; }

        public ExtendedBrand Brand { get; }

        public string Search { get; }

        public IEnumerable<int> ColorCollectionIds { get; }

        public int? RecordLimit { get; }

        public Product Product { get; }

        public IEnumerable<int> ColorIds { get; }

        public int? CustomerId { get; }
    }
}
