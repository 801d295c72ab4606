/*
 * Fetches base paints from a brand database with their Product loaded, optionally limited to one
 * product of one brand, and returns them sorted by name.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetBasepaintsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindBasepaintsForProductQuery, List<ProductBasepaint>>
    {
        public GetBasepaintsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected override async Task<List<ProductBasepaint>> HandleInternalAsync(BrandDbContext context, FindBasepaintsForProductQuery query)
        {
            IQueryable<ProductBasepaint> databaseQuery = context.ProductBasepaints
                .Include(e => e.Product);
            // If the product or the brand is missing, no filter applies and base paints of every
            // product in the database come back.
            if (query.Product != null && query.ExtendedBrand?.Brand != null)
            {
                databaseQuery = databaseQuery.Where(e => e.ProductId == query.Product.ProductId && e.Product.BrandId == query.ExtendedBrand.Brand.BrandId);
            }

            // DistinctBy and OrderBy run in memory on the loaded list, not in SQL.
            return (await databaseQuery.ToListAsync().ConfigureAwait(false))
                .DistinctBy(e => e.Name)
                .OrderBy(e => e.Name)
                .ToList();
        }
    }
}
