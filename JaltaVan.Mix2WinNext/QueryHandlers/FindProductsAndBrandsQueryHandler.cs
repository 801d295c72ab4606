/*
 * Lists products from every usable brand database, each paired with its brand. Handle reads the
 * brand list from the main database and closes that context. It then opens each eligible brand's
 * own database and optionally filters its products by tinting system. Each product is wrapped with
 * the main-database brand row and the product's own brand. A failure in one brand database is
 * logged and skipped, so the result can be partial.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Filters.Products;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductsAndBrandsQueryHandler : IQueryHandler<FindProductsAndBrandsQuery, IList<ProductAndBrand>>
    {
        private readonly IContextFactory<MainDbContext> _mainDbContextFactory;

        private readonly IContextFactory<BrandDbContext> _brandDbFactory;

        private readonly ILogger _logger;

        public FindProductsAndBrandsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, 
            IContextFactory<BrandDbContext> brandDbFactory,
            ILogger logger)
        {
            this._mainDbContextFactory = mainDbContextFactory;
            this._brandDbFactory = brandDbFactory;
            this._logger = logger;
        }

        public IList<ProductAndBrand> Handle(FindProductsAndBrandsQuery query)
        {
            List<CfgBrand> brands;
            // The main database context is created with a null name. Brands are copied to a list
            // so the context can close before the brand databases are opened.
            using (var mainContext = this._mainDbContextFactory.Create(null))
            {
                brands = mainContext.CfgBrands.AsNoTracking()
                    .Where(e => e.BrandId > 0).ToList();
            }

            var result = new List<ProductAndBrand>();
            foreach (var mainBrand in brands)
            {
                // CreateColorDisabled is compared with true, so a null value counts as enabled.
                if (mainBrand.BrandValid &&
                    mainBrand.CreateColorDisabled != true)
                {
                    try
                    {
                        using (var brandContext = this._brandDbFactory.Create(mainBrand.DatabaseName))
                        {
                            // Brands whose database does not exist are skipped silently rather
                            // than logged.
                            if (brandContext.Database.Exists())
                            {
                                // Unlike the sheen handler, products here are not filtered by
                                // BrandId, so every product in the brand database is returned.
                                var basePaints = brandContext.Products.AsNoTracking()
                                    .Include(p => p.TintingSystem.Shotsize.Unit)
                                    .Include(r => r.TintingSystem.Unit)
                                    .Include(p => p.ProductBasepaints)
                                    .Include(p => p.Brand.InShopCalctype)
                                    .Include(p => p.InShopCalctype);

                                if (!query.TintingSystems.IsNullOrEmpty())
                                {
                                    var tintingSystemIDs = query.TintingSystems.Select(ts => ts.TintingSystemId).ToList();
                                    // Each id is joined by its negative, so ids {4, 7} become {4,
                                    // 7, -4, -7}, and products stored under the negated id also
                                    // match.
                                    var tintingSystemIDsWithoutRemoteCalculation = tintingSystemIDs.Union(tintingSystemIDs.Select(i => i * -1));
                                    basePaints = ProductFilter.FilterByTintingSystems(basePaints, tintingSystemIDsWithoutRemoteCalculation);
                                }

                                // Every product from this brand shares the same mainBrand
                                // instance, and Brand comes from the included navigation on each
                                // product.
                                result.AddRange(
                                    basePaints.ToList().Select(
                                        product => new ProductAndBrand()
                                            {
                                                Brand = new ExtendedBrand
                                                            {
                                                                MainBrand = mainBrand,
                                                                Brand = product.Brand
                                                            },
                                                Product = product
                                            }));
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Only the exception message is logged; the loop then goes on to the next
                        // brand, and rows already added for other brands stay in the result.
                        this._logger.Log(LogLevel.Error, ex.Message);
                    }
                }
            }

            return result;
        }
    }
}
