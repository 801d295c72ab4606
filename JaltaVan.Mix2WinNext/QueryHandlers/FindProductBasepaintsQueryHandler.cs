/*
 * Loads one product's basepaints, untracked, with their KS data and cansizes, optionally dropping
 * those unsuited to a target color.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductBasepaintsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindProductBasepaintsQuery, List<ProductBasepaint>>
    {
        public FindProductBasepaintsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected override async Task<List<ProductBasepaint>> HandleInternalAsync(BrandDbContext context, FindProductBasepaintsQuery query)
        {
            query.ThrowArgumentNullIfNull("query");

            // The query is composed lazily, so the optional filter below becomes part of the
            // single statement ToListAsync runs.
            IQueryable<ProductBasepaint> pbQuery = context.ProductBasepaints
                .AsNoTracking()
                .Include(pbp => pbp.ProductBasepaintKS)
                .Include(pbp => pbp.ProductBasepaintCansizes)
                .Where(pbp => pbp.ProductId == query.ProductId);

            if (query.TargetColor != null)
            {
                // A basepaint is dropped only when both limits are set and exceeded. Example:
                // MinLrv 50 and MinChroma 300 against target LRV 40 and chroma 25 (times 10 is
                // 250) drop it. With chroma 35 (350), the basepaint stays.
                pbQuery = pbQuery.Where(pb => !(pb.MinLrv != null && pb.MinLrv.Value > query.TargetColor.XYZ.LRV && pb.MinChroma != null && pb.MinChroma.Value > query.TargetColor.LCh.Chroma * 10));
            }

            return await pbQuery.ToListAsync().ConfigureAwait(false);
        }
    }
}
