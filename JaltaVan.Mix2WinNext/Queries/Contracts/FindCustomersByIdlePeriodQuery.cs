namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to find the customers without a delivery since a date.
    /// </summary>
    public class FindCustomersByIdlePeriodQuery : IQuery<IList<Customer>>
    {
        /// <summary>
        /// The start date is stored as given, with its kind and time of day unchanged.
        /// </summary>
        public FindCustomersByIdlePeriodQuery(DateTime idlePeriodStartDate)
        {
            this.IdlePeriodStartDate = idlePeriodStartDate;
        }

        public DateTime IdlePeriodStartDate { get; }
    }
}
