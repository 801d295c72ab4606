/*
 * Lists the brands marked valid in the main configuration table and, when the query asks for it,
 * keeps only those whose brand database can be found. For each candidate, a brand context is
 * created from the second factory by database name and checked for existence.
 */
using System.Collections.Generic;
using System.Linq;

using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindValidBrandsQueryHandler : QueryHandler<MainDbContext, FindValidBrandsQuery, IList<CfgBrand>>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbContextFactory;

        public FindValidBrandsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, IContextFactory<BrandDbContext> brandDbContextFactory)
            : base(mainDbContextFactory)
        {
            _brandDbContextFactory = brandDbContextFactory;
        }

        protected override IList<CfgBrand> HandleInternal(MainDbContext context, FindValidBrandsQuery query)
        {
            List<CfgBrand> brands = context.CfgBrands.AsNoTracking()
                .Where(e => e.BrandValid)
                .ToList();

            // Without the DatabaseExists flag, no brand database is contacted and all valid brands
            // are returned.
            if (!query.DatabaseExists)
            {
                return brands;
            }

            var databasePresentBrands = new List<CfgBrand>();
            // The order of the valid brands is kept, and an empty list yields an empty result.
            foreach (CfgBrand brand in brands)
            {
                var brandContext = _brandDbContextFactory.Create(brand.DatabaseName, false);
                if (brandContext.Database.Exists())
                {
                    databasePresentBrands.Add(brand);
                }
            }

            return databasePresentBrands;
        }
    }
}
