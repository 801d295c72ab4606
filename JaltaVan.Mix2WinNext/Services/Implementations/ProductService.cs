/*
 * Serves product-related lookups through two routes. Some methods call a directly injected
 * handler's synchronous Handle inside Task.Run. The rest pass their query to
 * IQueryHandlerInvoker.InvokeAsync, which returns its own task and selects the handler from the
 * query and the result type. No mutable state is shared, and each public method maps one query to
 * one handler call, except DoesProductHaveKSAsync, which also turns the result into a yes-or-no
 * answer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts.Constraints;
using Substrate = JaltaVan.Mix2WinNext.Entities.Main.Substrate;
using JaltaVan.Mix2WinNext.Models.Shared.Products;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class ProductService : IProductService
    {
        /// <summary>
        /// The invoker serves the constraints, basepaint, recommended-product, KS and substrate
        /// lookups. None of these has its own handler field.
        /// </summary>
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly IQueryHandler<FindAvailableProductsQuery, IList<Product>> _findAvailableProductsQueryHandler;
        private readonly IQueryHandler<FindProductsForOwnColorsQuery, IList<Product>> _findProductsForOwnColorsQueryHandler;
        private readonly IQueryHandler<FindProductsAndBrandsQuery, IList<ProductAndBrand>> _getProductsAndBrandsQueryHandler;
        private readonly IQueryHandler<GetProductGroupedBySheenQuery, IList<ProductSheenGroup>> _getProductGroupedBySheenHandler;
        private readonly IQueryHandler<FindProductByBarCodeQuery, ProductBasepaintCansize> _findProductByBarCodeQueryHandler;

        public ProductService(
            IQueryHandlerInvoker queryHandlerInvoker,
            IQueryHandler<FindAvailableProductsQuery, IList<Product>> findAvailableProductsQueryHandler,
            IQueryHandler<FindProductsForOwnColorsQuery, IList<Product>> findProductsForOwnColorsQueryHandler,
            IQueryHandler<FindProductsAndBrandsQuery, IList<ProductAndBrand>> getProductsAndBrandsQueryHandler,
            IQueryHandler<GetProductGroupedBySheenQuery, IList<ProductSheenGroup>> getProductGroupedBySheenHandler,
            IQueryHandler<FindProductByBarCodeQuery, ProductBasepaintCansize> findProductByBarCodeQueryHandler)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _findAvailableProductsQueryHandler = findAvailableProductsQueryHandler;
            _findProductsForOwnColorsQueryHandler = findProductsForOwnColorsQueryHandler;
            _getProductsAndBrandsQueryHandler = getProductsAndBrandsQueryHandler;
            _getProductGroupedBySheenHandler = getProductGroupedBySheenHandler;
            _findProductByBarCodeQueryHandler = findProductByBarCodeQueryHandler;
        }

        public Task<IList<Product>> GetProductsAsync(FindAvailableProductsQuery query)
        {
            return Task.Run(() => _findAvailableProductsQueryHandler.Handle(query));
        }

        /// <summary>
        /// This overload is chosen over the one above purely by the compile-time query type. Both
        /// yield a product list, but from different handlers.
        /// </summary>
        public Task<IList<Product>> GetProductsAsync(FindProductsForOwnColorsQuery query)
        {
            return Task.Run(() => _findProductsForOwnColorsQueryHandler.Handle(query));
        }

        public Task<IList<ProductAndBrand>> GetProductAndBrandsAsync(FindProductsAndBrandsQuery query)
        {
            return Task.Run(() => _getProductsAndBrandsQueryHandler.Handle(query));
        }

        public Task<IConstraintsHelper> GetConstraintsAsync(FindConstraintsQuery query)
        {
            // The invoker's task is returned directly rather than wrapped in Task.Run, so whether
            // the work leaves the calling thread depends on the invoker.
            return _queryHandlerInvoker.InvokeAsync(query);
        }

        public Task<List<ProductBasepaint>> GetBasepaintsForProductAsync(FindBasepaintsForProductQuery query)
        {
            return _queryHandlerInvoker.InvokeAsync(query);
        }

        public Task<IList<Product>> GetRecommendedProductsAsync(GetRecommendedProductQuery query)
        {
            return _queryHandlerInvoker.InvokeAsync(query);
        }

        public Task<IList<ProductSheenGroup>> GetProductsGroupedBySheenAsync(GetProductGroupedBySheenQuery query)
        {
            return Task.Run(() => _getProductGroupedBySheenHandler.Handle(query));
        }

        public async Task<bool> DoesProductHaveKSAsync(FindProductKSQuery query)
        {
            // The explicit type argument asks the invoker for a ProductBasepaintKS record. Any
            // non-null record gives true and a null result gives false. If a lookup finds no KS
            // row and returns null, the method answers false.
            return await _queryHandlerInvoker.InvokeAsync<ProductBasepaintKS>(query).ConfigureAwait(false) != null;
        }

        public Task<ProductBasepaintCansize> FindProductForBarcodeAsync(FindProductByBarCodeQuery query)
        {
            // A barcode maps to a single product, basepaint and can-size record, so the result is
            // one object rather than a list.
            return Task.Run(() => _findProductByBarCodeQueryHandler.Handle(query));
        }

        public Task<List<Substrate>> FindPredefinedSubstratesForProductAsync()
        {
            // This overload takes no query object. The result type List<Substrate> alone tells the
            // invoker which handler to run.
            return _queryHandlerInvoker.InvokeAsync<List<Substrate>>();
        }
    }
}
