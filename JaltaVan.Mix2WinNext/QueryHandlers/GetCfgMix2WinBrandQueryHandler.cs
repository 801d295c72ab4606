/*
 * Finds the brand configuration whose per-brand database holds a Mix2Win brand matching the
 * query's Mix2WinBrandId, GlobalId or both. It reads valid brand rows with a positive BrandId from
 * the main database. For each one, it opens that brand's own database through the brand context
 * factory and reads the single Mix2Win brand row stored there. The first row that passes every
 * supplied filter is paired with its configuration row and returned. If none passes, the result is
 * null.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Models;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Brands;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetCfgMix2WinBrandQueryHandler : QueryHandler<MainDbContext, GetCfgMix2WinBrandQuery, CfgMix2WinBrand>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbContextfactory;

        public GetCfgMix2WinBrandQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, IContextFactory<BrandDbContext> brandDbContextfactory)
            : base(mainDbContextFactory)
        {
            this._brandDbContextfactory = brandDbContextfactory;
        }

        protected override CfgMix2WinBrand HandleInternal(MainDbContext mainDbContext, GetCfgMix2WinBrandQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            // At least one filter must be set. With neither, every brand database with a row would
            // match and the caller would just get whichever brand came first.
            if (!query.Mix2WinBrandId.HasValue && !query.GlobalId.HasValue)
            {
                throw new InvalidOperationException("Unable to find brand with both search arguments \"Mix2WinBrandId\" and \"GlobalId\" empty.");
            }

            // ToList loads all configuration rows before any brand database is opened. No ordering
            // is applied, so when several brands match, which one wins depends on the order the
            // database returns.
            foreach (var cfgBrand in mainDbContext.CfgBrands.AsNoTracking().Where(cfgb => cfgb.BrandId > 0 && cfgb.BrandValid).ToList())
            {
                using (var brandDbContext = this._brandDbContextfactory.Create(cfgBrand.DatabaseName, false))
                {
                    // A configuration row may name a database that does not exist; such brands are
                    // skipped rather than failing the whole lookup.
                    if (!brandDbContext.Database.Exists())
                    {
                        continue;
                    }

                    // Each brand database is expected to hold at most one Mix2Win brand row.
                    // SingleOrDefault throws if there are more and gives null if there are none.
                    var mix2WinBrand = brandDbContext.Mix2WinBrands.AsNoTracking().SingleOrDefault();

                    if (mix2WinBrand == null)
                    {
                        continue;
                    }

                    // When both ids are supplied, a brand must match both of them to be returned.
                    if (query.GlobalId.HasValue && mix2WinBrand.GlobalId != query.GlobalId.Value)
                    {
                        continue;
                    }

                    if (query.Mix2WinBrandId.HasValue && mix2WinBrand.Mix2WinBrandId != query.Mix2WinBrandId.Value)
                    {
                        continue;
                    }

                    return new CfgMix2WinBrand() { CfgBrand = cfgBrand, Mix2WinBrand = mix2WinBrand };
                }
            }

            return null;
        }
    }
}
