/*
 * Resolves the criteria set for a product base paint and falls back to the tinting system when the
 * base paint is linked to none.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.CriteriaSets
{
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.CriteriaSets;

    internal class FindCriteriaSetsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindCriteriaSetsQuery, CriteriaSet>
    {
        public FindCriteriaSetsQueryHandler(IContextFactory<BrandDbContext> contextFactory)
            : base(contextFactory)
        {
        }

        protected override async Task<CriteriaSet> HandleInternalAsync(BrandDbContext context, FindCriteriaSetsQuery query)
        {
            // First choice is a criteria set whose ProductBasepaintKS entries include the queried
            // product base paint id.
            var criteriaSetByProdBasepaintKS = await context.CriteriaSets
                .Where(cs => cs.ProductBasepaintKS.Any(pbpks => query.ProductBasePaintId == pbpks.ProductBasepaintId))
                .FirstOrDefaultAsync()
                .ConfigureAwait(false);

            if (criteriaSetByProdBasepaintKS != null)
            {
                return criteriaSetByProdBasepaintKS;
            }

            // The fallback is any criteria set linked to the queried tinting system; null comes
            // back when neither lookup matches, so callers must handle a missing set.
            return await context.CriteriaSets
                .Where(cs => cs.TintingSystems.Any(ts => ts.TintingSystemId == query.TintingSystemId))
                .FirstOrDefaultAsync()
                .ConfigureAwait(false);
            }
        }
}
