/*
 * Returns all brand configuration rows from the main database, untracked, and unlike the
 * valid-brands handler it applies no BrandValid filter and checks no brand database.
 */
using System.Collections.Generic;
using System.Linq;

using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetCfgBrandsQueryHandler : QueryHandler<MainDbContext, IList<CfgBrand>>
    {
        public GetCfgBrandsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override IList<CfgBrand> HandleInternal(MainDbContext context) => context.CfgBrands.AsNoTracking().ToList();
    }
}
