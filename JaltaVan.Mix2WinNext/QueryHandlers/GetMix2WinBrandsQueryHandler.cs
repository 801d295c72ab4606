/*
 * Does the same work as the asynchronous brand-list handler, but with blocking calls. It reads
 * configuration rows with a positive BrandId from the main database, filtered by validity only
 * when the query sets BrandValid. It then opens each brand's database in turn and collects its
 * single Mix2Win brand row. Missing databases and databases without a row are skipped.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Models;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetMix2WinBrandsQueryHandler : QueryHandler<MainDbContext, GetMix2WinBrandsQuery, IList<Mix2WinBrand>>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbContextfactory;

        public GetMix2WinBrandsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, IContextFactory<BrandDbContext> brandDbContextfactory)
            : base(mainDbContextFactory)
        {
            this._brandDbContextfactory = brandDbContextfactory;
        }

        protected override IList<Mix2WinBrand> HandleInternal(MainDbContext mainDbContext, GetMix2WinBrandsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));
            var cfgBrandsQuery = mainDbContext.CfgBrands.AsNoTracking().Where(cfgb => cfgb.BrandId > 0);
            if (query.BrandValid.HasValue)
            {
                cfgBrandsQuery = cfgBrandsQuery.Where(mb => mb.BrandValid == query.BrandValid);
            }

            // The configuration list is loaded in full before any brand database is opened.
            var cfgBrands = cfgBrandsQuery.ToList();

            var mix2WinBrands = new List<Mix2WinBrand>();
            foreach (var cfgBrand in cfgBrands)
            {
                using (var brandDbContext = this._brandDbContextfactory.Create(cfgBrand.DatabaseName, false))
                {
                    if (!brandDbContext.Database.Exists())
                    {
                        continue;
                    }

                    // More than one Mix2Win brand row in a database makes SingleOrDefault throw,
                    // which aborts the whole list. No row yields null.
                    var mix2WinBrand = brandDbContext.Mix2WinBrands.AsNoTracking().SingleOrDefault();

                    if (mix2WinBrand == null)
                    {
                        continue;
                    }

                    // Only the first brand with a given Mix2WinBrandId is kept. Later databases
                    // reporting the same id add nothing, so the list size is the count of distinct
                    // ids.
                    if (!mix2WinBrands.Any(m2wb => m2wb.Mix2WinBrandId == mix2WinBrand.Mix2WinBrandId))
                    {
                        mix2WinBrands.Add(mix2WinBrand);
                    }
                }
            }

            return mix2WinBrands;
        }
    }
}
