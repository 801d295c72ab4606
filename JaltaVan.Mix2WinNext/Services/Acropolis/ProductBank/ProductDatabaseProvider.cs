/*
 * Builds and caches product databases for a brand and product, always in pairs: one connected with
 * constraints disabled and one with them enabled. CreateProductDatabase must run first; it fills
 * the cache and records the target color. GetProductDatabase later picks a cached entry, attaches
 * parameters and rebuilds it against that stored color.
 */
namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    using System.Collections.Generic;
    using System.Linq;
    using JaltaVan.Valviza.ColorSpaces;
    using JaltaVan.VALTETIA.Acropolis.Databases;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    internal class ProductDatabaseProvider : IProductDatabaseFactory
    {
        /// <summary>
        /// Holds two entries per brand and product, distinguished by DisableConstraints; Clear
        /// empties it.
        /// </summary>
        private readonly List<ProductDataDBDCE> _cache = new List<ProductDataDBDCE>();
        private readonly IBrandsService _brandsService;
        private readonly IContextFactory<BrandDbContext> _brandFactory;
        private readonly IPricesService _pricesService;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        /// <summary>
        /// Shared state set by the latest CreateProductDatabase call and used by every later
        /// GetProductDatabase call, whatever brand or product it asks for.
        /// </summary>
        private Color _currentTargetColor;

        public ProductDatabaseProvider(IBrandsService brandsService, IContextFactory<BrandDbContext> brandFactory, IPricesService pricesService, IQueryHandlerInvoker queryHandlerInvoker)
        {
            this._brandsService = brandsService;
            this._brandFactory = brandFactory;
            this._pricesService = pricesService;
            this._queryHandlerInvoker = queryHandlerInvoker;
        }

        public IProductDatabase GetProductDatabase(int brandId, int productId, string name, bool disableConstraints, IAcropolisParameters parameters)
        {
            // First throws InvalidOperationException when no match is cached, e.g. after Clear or
            // before CreateProductDatabase for this brand and product; brandId is compared with
            // BrandId, which is set from brand.Brand.BrandId.
            var productDb = _cache.First(pdb => pdb.ProductId == productId && pdb.BrandId == brandId && pdb.DisableConstraints == disableConstraints);
            productDb.Parameters = parameters;
            // The cached instance is reused and rebuilt on every call, so parameters from an
            // earlier call are overwritten.
            productDb.Build(brandId, productId, _currentTargetColor);

            return productDb;
        }

        internal IProductDatabase CreateProductDatabase(ExtendedBrand brand, int productId, Color targetColor)
        {
            this._currentTargetColor = targetColor;
            // Only the constrained entry is looked up, and both the main brand and the brand IDs
            // must match; if it is found, its unconstrained twin is assumed to be cached too.
            var productDatabase = _cache.FirstOrDefault(e => e.ProductId == productId && e.ExtendedBrand.MainBrand.BrandId == brand.MainBrand.BrandId && e.ExtendedBrand.Brand.BrandId == brand.Brand.BrandId && e.DisableConstraints == false);
            if (productDatabase == null)
            {
                // The unconstrained database is cached but not returned; it is only reachable
                // through GetProductDatabase with disableConstraints set to true.
                _cache.Add(CreateProductDatabase(brand, productId, true));

                productDatabase = CreateProductDatabase(brand, productId, false);
                _cache.Add(productDatabase);
            }

            return productDatabase;
        }

        internal void Clear()
        {
            this._cache.Clear();
        }

        private ProductDataDBDCE CreateProductDatabase(ExtendedBrand brand, int productId, bool disableConstraints)
        {
            var productDatabase = new ProductDataDBDCE(_brandsService, _brandFactory, _pricesService, brand, _queryHandlerInvoker);
            // Connect runs before the IDs are set, so it cannot depend on BrandId or ProductId.
            productDatabase.Connect(disableConstraints);

            productDatabase.BrandId = brand.Brand.BrandId;
            productDatabase.ProductId = productId;
            return productDatabase;
        }
    }
}
