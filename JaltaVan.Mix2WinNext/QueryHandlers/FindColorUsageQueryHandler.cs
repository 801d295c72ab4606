/*
 * Builds per-color usage statistics for deliveries in an inclusive date range. Each delivery with
 * a usable cansize becomes one row with its cans and a volume from the cansize contents. The rows
 * are grouped by color, giving each color a delivery count, total cans and total volume, ordered
 * by color name, then cans, then descending volume.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using System.Collections.Generic;

    public class FindColorUsageQueryHandler : QueryHandler<UserDbContext, FindColorUsageQuery, ColorUsageStatistics>
    {
        public FindColorUsageQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override ColorUsageStatistics HandleInternal(UserDbContext context, FindColorUsageQuery query)
        {
            var result = new ColorUsageStatistics();
            // Undated deliveries are excluded, and ToList brings the rest into memory before the
            // dictionary-based volume calculation.
            var deliveriesList = context.Deliveries.AsNoTracking()
                    .Where(e => e.DeliveryDate != null &&
                                e.DeliveryDate >= query.From &&
                                e.DeliveryDate <= query.To).ToList();
            // Cansizes come from the same context cast to BrandDbContext, with each id mapped to
            // its contents; on a repeated id the last value wins.
            var cansList = ((BrandDbContext)context).Cansizes.ToList();
            Dictionary<int, double> dictCans = new Dictionary<int, double>();
            foreach (var l in cansList)
            {
                dictCans[l.CansizeId] = l.Contents;
            }
            var tempList = new List<TempColorClass>();
            foreach (var d in deliveriesList)
            {
                // Deliveries with no cansize or a negative one are skipped; any other id must be
                // in dictCans or the lookup throws.
                if (d.CansizeId.HasValue && !(d.CansizeId < 0))
                {
                    tempList.Add(new TempColorClass()
                    {
                        Color = d.ColorName ?? d.ColorNumber1 ?? d.ColorNumber2,
                        Cans = d.NumberOfCans,
                        Volume = d.NumberOfCans * dictCans[d.CansizeId.Value],
                        Delivery = 1
                    });
                }
            }
            var usages = tempList.GroupBy(g => new { g.Color })
                    .Select(s => new { Color = s.Key.Color, TotalCans = s.Sum(x => x.Cans), TotalVolume = s.Sum(x => x.Volume), NoOfDeliveries = s.Sum(x => x.Delivery) })
                    .OrderBy(e => e.Color)
                    .ThenBy(e => e.TotalCans)
                    .ThenByDescending(e => e.TotalVolume);

            foreach (var u in usages)
            {
                result.Colors.Add(new ColorUsageStatistics.ColorUsage
                {
                    Name = u.Color,
                    NoOfDeliveries = u.NoOfDeliveries,
                    TotalCans = u.TotalCans,
                    TotalVolume = u.TotalVolume
                });
            }

            return result;
        }

        /// <summary>
        /// Holds one row per counted delivery; Delivery is always 1 so that summing it counts
        /// deliveries per color.
        /// </summary>
        private class TempColorClass
        {
            public string Color { get; set; }

            public int Cans { get; set; }

            public int Delivery { get; set; }

            public double Volume { get; set; }
        }
    }
}
