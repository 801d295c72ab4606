/*
 * Computes how many shots of each colorant were used between the query's From and To dates, both
 * inclusive, from the delivery and dispense records in the user database. Both sources are read
 * into memory, grouped by colorant name and summed. They are then joined so that a colorant found
 * in deliveries uses only its delivery total, and dispensed totals fill in the names that
 * deliveries lack. Each entry also gets a shot size taken from the tinting system colorant data.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using DataAccessLayer.UserDb;
    using Queries.Contracts;
    using Queries.Contracts.Models;

    public class FindColorantUsageQueryHandler : QueryHandler<UserDbContext, FindColorantUsageQuery, ColorantUsageStatistics>
    {
        public FindColorantUsageQueryHandler(
            IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        /// <inheritdoc cref="QueryHandler{TContext,TQuery,TResult}.HandleInternal"/>
        protected override ColorantUsageStatistics HandleInternal(UserDbContext context, FindColorantUsageQuery query)
        {
            var res = new ColorantUsageStatistics();

            var deliveryColors = context.DeliveredColorants
                .Include(e => e.Delivery)
                .Where(e => e.Delivery.DeliveryDate != null && e.Delivery.DeliveryDate >= query.From && e.Delivery.DeliveryDate <= query.To);

            // A delivery line counts its colorant amount once per can, so 3 cans at 2.5 give 7.5
            // shots. The double? cast keeps the product nullable. Grouping runs by name after
            // ToList, so rows that share a name but have different ids merge and take the first
            // row's id.
            var deliveries = deliveryColors.Select(e => new
            {
                TotalShots = (((double?)e.Delivery.NumberOfCans) * e.ColorantAmount),
                e.ColorantId,
                e.ColorantName,
            }).ToList()
                .GroupBy(e => e.ColorantName)
                .Select(e =>
                            new
                            {
                                ColorantId = e.Select(x => x.ColorantId).First(),
                                ColorantName = e.Select(x => x.ColorantName).First(),
                                TotalShots = e.Sum(x => x.TotalShots),
                            })
                .OrderByDescending(e => e.TotalShots)
                .ToList();

            var depots = context.DispensedColorants.Include(e => e.Dispense)
                .Where(e => e.Dispense.DispenseDate != null && e.Dispense.DispenseDate >= query.From && e.Dispense.DispenseDate <= query.To);

            var dispensed = depots.Select(e => new
            {
                TotalShots = ((double?)e.ColorantAmount),
                e.ColorantId,
                e.ColorantName,
            }).ToList()
                .GroupBy(e => e.ColorantName)
                .Select(e =>
                    new
                    {
                        ColorantId = e.Select(x => x.ColorantId).First(),
                        ColorantName = e.Select(x => x.ColorantName).First(),
                        TotalShots = e.Sum(x => x.TotalShots),
                    })
                .OrderByDescending(e => e.TotalShots)
                .ToList();

            // The combined list is not sorted again. Delivered colorants come first in descending
            // order, followed by dispense-only colorants in their own descending order.
            var results = deliveries
                .Concat(
                dispensed.Where(x => !deliveries.Select(e => e.ColorantName).Contains(x.ColorantName)).
                Select(x => new
                {
                    ColorantId = x.ColorantId,
                    ColorantName = x.ColorantName,
                    TotalShots = x.TotalShots,
                }));

            // Loaded into memory once so the loop below searches a list instead of querying the
            // database for each colorant. ShotSize stays null when no tinting system colorant has
            // the id.
            var tintingSystemColorants = context.TintingSystemColorants
                .AsNoTracking()
                .Include(e => e.TintingSystem.Shotsize.Unit)
                .ToList();

            foreach (var delivery in results)
            {
                res.Colorants.Add(new ColorantUsageStatistics.ColorantUsage
                {
                    Name = delivery.ColorantName,
                    Id = delivery.ColorantId,
                    TotalShots = delivery.TotalShots.GetValueOrDefault(),
                    ShotSize = tintingSystemColorants.Where(e => e.ColorantId == delivery.ColorantId).FirstOrDefault()?.TintingSystem?.Shotsize,
                });
            }

            return res;
        }
    }
}
