/*
 * Returns tinting system colorants from a brand database, each with its Colorant loaded. The
 * query's fields choose among three branches.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindBrandTintingSystemColorantsQueryHandler :
        BrandQueryHandler<FindBrandTintingSystemColorantsQuery, IList<TintingSystemColorant>>
    {
        public FindBrandTintingSystemColorantsQueryHandler(
            IContextFactory<BrandDbContext> brandDbContextFactory)
            : base(brandDbContextFactory)
        {
        }
        public override IList<TintingSystemColorant> Handle(FindBrandTintingSystemColorantsQuery query)
        {
            // Branch order matters. A non-null ColorantIds wins even when TintingSystemId is
            // negative. Then a TintingSystemId of zero or more limits rows to that system.
            // Otherwise every tinting system colorant in the database is returned.
            using (var context = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // An empty, non-null ColorantIds list matches nothing, so the result is empty
                // rather than unfiltered.
                if (query.ColorantIds != null)
                {
                    return context.TintingSystemColorants
                        .Include(e => e.Colorant)
                        .Where(tsc => tsc.TintingSystemId == query.TintingSystemId)
                        .Where(tsc => query.ColorantIds.Contains(tsc.ColorantId))
                        .ToList();
                }

                // For example, with ColorantIds null, TintingSystemId 4 returns system 4's
                // colorants while -1 falls through to the full list.
                if (query.TintingSystemId >= 0)
                {
                    return context.TintingSystemColorants
                        .Include(e => e.Colorant)
                        .Where(tsc => tsc.TintingSystemId == query.TintingSystemId)
                        .ToList();
                }

                return context.TintingSystemColorants
                    .Include(e => e.Colorant)
                    .ToList();
            }
        }
    }
}
