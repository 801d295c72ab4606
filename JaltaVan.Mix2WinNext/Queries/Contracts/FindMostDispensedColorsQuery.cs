/*
 * Adds an end date to the shared delivery-based parameters, so the query covers the span from
 * StartDate to EndDate, and declares a list of DeliveryWithAmount as its result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models.Deliveries;

    /// <summary>
    /// Query to find the colours dispensed most in a period.
    /// </summary>
    public class FindMostDispensedColorsQuery : FindColorCollectionColorsThroughDeliveriesQuery, IQuery<IList<DeliveryWithAmount>>
    {
        public FindMostDispensedColorsQuery(ExtendedBrand extendedBrand, bool ignoreColorCollection, bool ignoreColorNumberTwo, DateTime startDate, DateTime endDate, int maximumNumberOfResults)
            : base(extendedBrand, ignoreColorCollection, ignoreColorNumberTwo, startDate, maximumNumberOfResults)
        {
            // Only EndDate is stored here; every other argument goes to the base constructor.
            this.EndDate = endDate;
        }

        public DateTime EndDate { get; }
    }
}
