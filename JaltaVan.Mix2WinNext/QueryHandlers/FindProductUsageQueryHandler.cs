/*
 * Totals the volume delivered in a period, per brand and product name, from the user database's
 * deliveries. Deliveries are read into memory, each one's can count is multiplied by the contents
 * of its can size, and the results are summed per group and added sorted by brand and then by
 * product.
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

    public class FindProductUsageQueryHandler : QueryHandler<UserDbContext, FindProductUsageQuery, ProductUsageStatistics>
    {
        public FindProductUsageQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override ProductUsageStatistics HandleInternal(UserDbContext context, FindProductUsageQuery query)
        {
            var result = new ProductUsageStatistics();
            // Both ends of the period are inclusive; deliveries without a date, or with a null or
            // negative can size id, are left out.
            var deliveriesList = context.Deliveries.AsNoTracking()
                    .Where(e => e.DeliveryDate != null &&
                                e.DeliveryDate >= query.From &&
                                e.DeliveryDate <= query.To &&
                                e.CansizeId >= 0).ToList();
            var dictCans = ((BrandDbContext)context).Cansizes.ToDictionary(c => c.CansizeId, c => c.Contents);

            // A group's volume is the sum of cans times can contents: 3 cans with contents 2.5
            // plus 2 cans with contents 1 give 9.5. A can size id that is missing from the
            // dictionary throws KeyNotFoundException.
            var usages = deliveriesList
                    .GroupBy(d => new { d.BrandName, d.ProductName })
                    .Select(s => new { s.Key.BrandName, s.Key.ProductName, TotalVolume = s.Sum(d => d.NumberOfCans * dictCans[(int)d.CansizeId]) })
                    .OrderBy(e => e.BrandName)
                    .ThenBy(e => e.ProductName);

            foreach (var u in usages)
            {
                result.Products.Add(new ProductUsageStatistics.ProductUsage
                {
                    Brand = u.BrandName,
                    Product = u.ProductName,
                    TotalVolume = u.TotalVolume
                });
            }

            return result;
        }
    }
}
