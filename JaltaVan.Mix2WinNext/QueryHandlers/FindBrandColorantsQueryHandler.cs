/*
 * Lists the colorants assigned to a brand. It opens the brand database named by the query's main
 * brand and returns that brand's BrandColorants, each with its Colorant loaded.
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

    using static Common.GeneralExtensions;

    public class FindBrandColorantsQueryHandler :
        BrandQueryHandler<FindBrandColorantsQuery, IList<BrandColorant>>
    {
        public FindBrandColorantsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override IList<BrandColorant> Handle(FindBrandColorantsQuery query)
        {
            ThrowArgumentNullIfNull(query, nameof(query));

            // The context lives only for this call. The Include loads Colorant before ToList runs
            // and the context is disposed, so it can be read afterwards. Unlike the product and
            // recipe lookups, these entities are read with tracking.
            using (var context = base.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                return context.BrandColorants
                    .Include(bc => bc.Colorant)
                    .Where(bc => bc.BrandId == query.Brand.Brand.BrandId)
                    .ToList();
            }
        }
    }
}
