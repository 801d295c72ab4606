/*
 * Holds the parameters shared by the delivery-based colour queries: brand, start date, result cap
 * and ignore options, plus a paint medium and a paint use that callers may set after construction.
 * The class does not implement IQuery itself; each subclass adds that with its own result type.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;

    /// <summary>
    /// Base of the queries that find colours through the deliveries.
    /// </summary>
    public abstract class FindColorCollectionColorsThroughDeliveriesQuery
    {
        protected FindColorCollectionColorsThroughDeliveriesQuery(ExtendedBrand extendedBrand, bool ignoreColorCollection, bool ignoreColorNumberTwo, DateTime startDate, int maximumNumberOfResults)
        {
            this.ExtendedBrand = extendedBrand;
            this.StartDate = startDate;
            this.MaximumNumberOfResults = maximumNumberOfResults;
            // The two ignore flags are folded into one ColorCollectionColorIgnoreOptions object
            // rather than kept as separate properties.
            this.ColorCollectionColorIgnoreOptions = new ColorCollectionColorIgnoreOptions(ignoreColorCollection, ignoreColorNumberTwo);
        }

        public ColorCollectionColorIgnoreOptions ColorCollectionColorIgnoreOptions { get; }

        public ExtendedBrand ExtendedBrand { get; }

        public DateTime StartDate { get; }

        public int MaximumNumberOfResults { get; }

        public PaintMedium PaintMedium { get; set; }

        public PaintUse PaintUse { get; set; }
    }
}
