/*
 * Loads all colorants of one product, untracked, with the related data needed to use them. This
 * covers each colorant's tinting-system colorant and the colorant it refers to, plus its KS data.
 * It also covers its basepaint and colorant constraints, each with the basepaint it points at.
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

    public class FindProductColorantsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindProductColorantsQuery, List<ProductColorant>>
    {
        public FindProductColorantsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected override async Task<List<ProductColorant>> HandleInternalAsync(BrandDbContext context, FindProductColorantsQuery query)
        {
            query.ThrowArgumentNullIfNull("query");

            return await context.ProductColorants
                .AsNoTracking()
                .Include(pc => pc.TintingSystemColorant.Colorant)
                .Include(pc => pc.ProductColorantKS)
                .Include(pc => pc.ProductBasepaintConstraints.Select(pbpc => pbpc.ProductBasepaint))
                .Include(pc => pc.ProductColorantConstraints.Select(pcc => pcc.ProductBasepaint))
                .Where(pc => pc.ProductId == query.ProductId)
                .ToListAsync().ConfigureAwait(false);
        }
    }
}
