/*
 * Builds color-collection usage statistics for deliveries in a date range. Deliveries are loaded
 * into memory, and each one's volume is worked out from the contents of its cansize. The results
 * are then grouped by brand, product and collection, each group getting a total volume and a
 * delivery count.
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
    
    public class FindColorCollectionUsageQueryHandler : QueryHandler<UserDbContext, FindColorCollectionUsageQuery, ColorCollectionUsageStatistics>
    {
        public FindColorCollectionUsageQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override ColorCollectionUsageStatistics HandleInternal(UserDbContext context, FindColorCollectionUsageQuery query)
        {
            var result = new ColorCollectionUsageStatistics();
            // From and To are both inclusive and undated deliveries are skipped; ToList brings the
            // rest into memory so the dictionary lookup below runs in LINQ to Objects.
            var deliveriesList = context.Deliveries.AsNoTracking()
                    .Where(e => e.DeliveryDate != null &&
                                e.DeliveryDate >= query.From &&
                                e.DeliveryDate <= query.To).ToList();
            // The same context instance is read as a BrandDbContext, so the object passed in must
            // be castable to it.
            var cansList = ((BrandDbContext)context).Cansizes.ToList();
            // Maps each cansize id to its contents; on a repeated id the last value wins instead
            // of throwing.
            Dictionary<int, double> dictCans = new Dictionary<int, double>();
            foreach (var l in cansList)
            {
                dictCans[l.CansizeId] = l.Contents;
            }
            // A null CansizeId fails the lifted >= comparison, so only deliveries with a
            // non-negative cansize count, and each such id must be in dictCans or the lookup
            // throws. Example: two deliveries in one collection with 3 and 2 cans of contents 2.5
            // give TotalVolume 12.5 and NoOfDeliveries 2.
            var totalVolumePerCollections = deliveriesList.Where(d => d.CansizeId >= 0)
                .Select(d => new { d.BrandName, d.ProductName, d.ColorCollectionName, Volume = d.NumberOfCans * dictCans[d.CansizeId.Value], Delivery = 1 })
                .GroupBy(d => new { d.BrandName, d.ProductName, d.ColorCollectionName })
                .Select(s => new { Brand = s.Key.BrandName, Product = s.Key.ProductName, Collection = s.Key.ColorCollectionName, TotalVolume = s.Sum(x => x.Volume), NoOfDeliveries = s.Sum(x => x.Delivery) })
                .OrderBy(e => e.Brand)
                .ThenBy(e => e.Product)
                .ThenBy(e => e.Collection)
                .ThenByDescending(e => e.TotalVolume);

            // The grouped query is deferred and only runs here, once, as it is enumerated.
            foreach (var colorCollection in totalVolumePerCollections)
            {
                result.Collections.Add(new ColorCollectionUsageStatistics.ColorCollectionUsage
                {
                    Brand = colorCollection.Brand,
                    Product = colorCollection.Product,
                    Name = colorCollection.Collection,
                    NoOfDeliveries = colorCollection.NoOfDeliveries,
                    TotalVolume = colorCollection.TotalVolume
                });
            }
            return result;
        }
    }
}
