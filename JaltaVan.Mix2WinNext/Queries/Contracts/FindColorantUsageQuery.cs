namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;

    /// <summary>
    /// Query to find the colorant usage in a period.
    /// </summary>
    public class FindColorantUsageQuery : IQuery<ColorantUsageStatistics>
    {
        public FindColorantUsageQuery(DateTime from, DateTime to)
        {
            this.From = from;
            this.To = to;
        }

        public DateTime From { get; }

        public DateTime To { get; }
    }
}
