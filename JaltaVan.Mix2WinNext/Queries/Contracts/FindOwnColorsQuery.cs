/*
 * Specialises the colour query for own colours: it passes null colour ids to the base, which turns
 * them into an empty sequence, and forwards the customer id.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the own colours, of a customer or all.
    /// </summary>
    public class FindOwnColorsQuery : FindColorsQuery
    {
        public FindOwnColorsQuery(ExtendedBrand brand, string search, bool ignoreColorCollection, bool ignoreColorNumberTwo, IEnumerable<int> colorCollectionIds, int? recordLimit, Product product, int? customerId)
            : base(brand, search, ignoreColorCollection, ignoreColorNumberTwo, colorCollectionIds, recordLimit, product, null, customerId)
        {
            this.Brand = brand;
        }

        /// <summary>
        /// Hides the base Brand; both return the same brand, because the constructor passes it to
        /// the base and also assigns it here.
        /// </summary>
        public ExtendedBrand Brand { get; }
    }
}
