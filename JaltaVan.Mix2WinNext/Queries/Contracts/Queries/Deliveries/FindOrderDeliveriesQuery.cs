/*
 * Describes a search for order deliveries whose result is a list of OrderDeliveryCustomer. Several
 * constructors cover the ways to search: by filter type alone, by color, customer and dates, by a
 * single delivery id, by a starting delivery id, and by filter type with dates and names. Date
 * inputs are widened to whole days, so From is midnight of the start date and To is the last tick
 * of the end date. Every constructor takes an optional record cap, and MaximumNumberOfRecords
 * supplies a ready-made cap of 500.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.User;

    using CSharpFunctionalExtensions;

    /// <summary>
    /// Query to handle finding order deliveries.
    /// </summary>
    public class FindOrderDeliveriesQuery : IQuery<List<OrderDeliveryCustomer>>
    {
        /// <summary>
        /// Define the maximum number of records, the query will return.
        /// </summary>
        public static readonly Maybe<int> MaximumNumberOfRecords = Maybe<int>.From(500);

        /// <summary>
        /// Base form that sets only the filter type, the reflectance flag and the cap; dates, names
        /// and both id filters are left unset.
        /// </summary>
        public FindOrderDeliveriesQuery(
            DeliveryFilterType filterType,
            bool includeReflectance,
            Maybe<int> maxNrOfRecordsLimit)
        {
            DeliveryFilterType = filterType;
            this.IncludeReflectance = includeReflectance;
            MaxNrOfRecordsLimit = maxNrOfRecordsLimit;
        }

        /// <summary>
        /// Chains to the base form, so this search always uses the Deliveries filter with
        /// reflectance included. It then adds the date bounds and names, and ProductName stays
        /// unset.
        /// </summary>
        public FindOrderDeliveriesQuery(
            string colorName,
            string customerName,
            DateTime? fromDate,
            DateTime? toDate,
            Maybe<int> maxNrOfRecordsLimit)
            : this(DeliveryFilterType.Deliveries, true, maxNrOfRecordsLimit)
        {
            // These local helpers turn a nullable date into a Maybe, and a null date becomes Maybe
            // None.
            Maybe<DateTime> StartOfDay(DateTime? date)
            {
                DateTime DayTime(DateTime d)
                {
                    return d.Date;
                }

                // Drops the time of day, so an input of 3:15 PM becomes 00:00 on the same day.
                return date.HasValue ? DayTime(date.GetValueOrDefault()) : Maybe<DateTime>.None;
            }

            Maybe<DateTime> EndOfDay(DateTime? date)
            {
                DateTime FullDayTime(DateTime d)
                {
                    // Gives the next midnight minus one tick, so an input of 08:00 becomes
                    // 23:59:59.9999999 on the same day and an inclusive upper bound covers the
                    // whole end date. On the last day DateTime can represent, AddDays(1) throws
                    // ArgumentOutOfRangeException.
                    return d.Date.AddDays(1).AddTicks(-1);
                }

                // HasValue is checked first, so GetValueOrDefault never supplies a default date
                // here.
                return date.HasValue ? FullDayTime(date.GetValueOrDefault()) : Maybe<DateTime>.None;
            }

            this.From = StartOfDay(fromDate);

            this.To = EndOfDay(toDate);

            this.ColorName = colorName;
            this.CustomerName = customerName;
        }

        /// <summary>
        /// Looks up one delivery by id using the Deliveries filter. This form does not chain to the
        /// base constructor, so IncludeReflectance stays false and the dates and names stay unset.
        /// </summary>
        public FindOrderDeliveriesQuery(int deliveryId, Maybe<int> maxNrOfRecordsLimit)
        {
            DeliveryFilterType = DeliveryFilterType.Deliveries;
            this.DeliveryId = deliveryId;
            MaxNrOfRecordsLimit = maxNrOfRecordsLimit;
        }

        /// <summary>
        /// Like the id form, but sets the starting delivery id instead. Because that id is a Maybe,
        /// an empty value is accepted, and DeliveryId stays unset.
        /// </summary>
        public FindOrderDeliveriesQuery(Maybe<int> fromDeliveryId, Maybe<int> maxNrOfRecordsLimit)
        {
            DeliveryFilterType = DeliveryFilterType.Deliveries;
            // FromDeliveryId is the only property with a public setter, so callers can still
            // change it after construction.
            FromDeliveryId = fromDeliveryId;
            MaxNrOfRecordsLimit = maxNrOfRecordsLimit;
        }

        /// <summary>
        /// Delegates to the full form with includeReflectance set to false.
        /// </summary>
        public FindOrderDeliveriesQuery(
            DeliveryFilterType filterType,
            DateTime? fromDate,
            DateTime? toDate,
            string colorName,
            string customerName,
            string productName,
            Maybe<int> maxNrOfRecordsLimit)
            : this(filterType, fromDate, toDate, colorName, customerName, productName, maxNrOfRecordsLimit, false)
        {
        }

        /// <summary>
        /// Full form: the caller chooses the filter type, and every criterion is set except the two
        /// id filters.
        /// </summary>
        public FindOrderDeliveriesQuery(
            DeliveryFilterType filterType,
            DateTime? fromDate,
            DateTime? toDate,
            string colorName,
            string customerName,
            string productName,
            Maybe<int> maxNrOfRecordsLimit,
            bool includeReflectance)
        {
            DeliveryFilterType = filterType;
            // These helpers repeat the day-bound logic of the color and customer constructor, so
            // any change to date rounding must be made in both places.
            Maybe<DateTime> StartOfDay(DateTime? date)
            {
                DateTime DayTime(DateTime d)
                {
                    return d.Date;
                }

                return date.HasValue ? DayTime(date.GetValueOrDefault()) : Maybe<DateTime>.None;
            }

            Maybe<DateTime> EndOfDay(DateTime? date)
            {
                DateTime FullDayTime(DateTime d) { return d.Date.AddDays(1).AddTicks(-1); }


                return date.HasValue ? FullDayTime(date.GetValueOrDefault()) : Maybe<DateTime>.None;
            }

            this.From = StartOfDay(fromDate);

            this.To = EndOfDay(toDate);

            this.ColorName = colorName;
            this.CustomerName = customerName;
            this.ProductName = productName;
            MaxNrOfRecordsLimit = maxNrOfRecordsLimit;
            this.IncludeReflectance = includeReflectance;
        }

        /// <summary>
        /// Midnight of the start date, or None when no start date was given.
        /// </summary>
        public Maybe<DateTime> From { get; }

        /// <summary>
        /// Last tick of the end date, or None when no end date was given.
        /// </summary>
        public Maybe<DateTime> To { get; }

        /// <summary>
        /// The name filters are stored exactly as passed, null included, with no trimming.
        /// </summary>
        public string ColorName { get; }

        public string CustomerName { get; }

        public string ProductName { get; }

        /// <summary>
        /// Gets the delivery identifier.
        /// </summary>
        /// <value>
        /// The delivery identifier.
        /// </value>
        public Maybe<int> DeliveryId { get; }

        /// <summary>
        /// Gets the type of the delivery filter.
        /// </summary>
        /// <value>
        /// The type of the delivery filter.
        /// </value>
        public DeliveryFilterType DeliveryFilterType { get; }

        /// <summary>
        /// Gets the delivery identifier from which (ascending order) the recent deliveries are searched.
        /// </summary>
        /// <value>
        /// The delivery identifier.
        /// </value>
        public Maybe<int> FromDeliveryId { get; set; }

        /// <summary>
        /// Caps the maximum number of records, the query can return.
        /// </summary>
        public Maybe<int> MaxNrOfRecordsLimit { get; }

        /// <summary>
        /// Gets a value indicating whether reflectance should be included.
        /// </summary>
        public bool IncludeReflectance { get; }
    }
}
