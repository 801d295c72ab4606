/*
 * Reuses the shared delivery-based parameters unchanged and adds no members; it differs from the
 * most-dispensed query only in having no end date and in declaring a list of Delivery entities as
 * its result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to find the colours dispensed most recently.
    /// </summary>
    public class FindMostRecentDispensedColorsQuery : FindColorCollectionColorsThroughDeliveriesQuery, IQuery<IList<Delivery>>
    {
        public FindMostRecentDispensedColorsQuery(ExtendedBrand extendedBrand, bool ignoreColorCollection, bool ignoreColorNumberTwo, DateTime startDate, int maximumNumberOfResults)
            : base(extendedBrand, ignoreColorCollection, ignoreColorNumberTwo, startDate, maximumNumberOfResults)
        {
        }
    }
}
