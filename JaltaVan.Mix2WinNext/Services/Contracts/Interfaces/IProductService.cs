/*
 * Async product contract: available and own-color product lists, product-brand pairs, constraints,
 * base paints, recommendations, sheen groups, a KS check, barcode lookup and predefined
 * substrates.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Constraints;
    using Substrate = JaltaVan.Mix2WinNext.Entities.Main.Substrate;

    public interface IProductService
    {
        Task<IList<Product>> GetProductsAsync(FindAvailableProductsQuery query);

        /// <summary>
        /// Overload chosen by query type, returning products usable with own colors.
        /// </summary>
        Task<IList<Product>> GetProductsAsync(FindProductsForOwnColorsQuery query);

        Task<IList<ProductAndBrand>> GetProductAndBrandsAsync(FindProductsAndBrandsQuery query);

        Task<IConstraintsHelper> GetConstraintsAsync(FindConstraintsQuery query);

        Task<List<ProductBasepaint>> GetBasepaintsForProductAsync(FindBasepaintsForProductQuery query);

        Task<IList<Product>> GetRecommendedProductsAsync(GetRecommendedProductQuery query);

        Task<IList<ProductSheenGroup>> GetProductsGroupedBySheenAsync(GetProductGroupedBySheenQuery query);

        Task<bool> DoesProductHaveKSAsync(FindProductKSQuery query);
        
        /// <summary>
        /// Returns a single product, base paint and can size combination for a barcode query.
        /// </summary>
        Task<ProductBasepaintCansize> FindProductForBarcodeAsync(FindProductByBarCodeQuery findProductByBarCodeQuery);

        /// <summary>
        /// The only member here that takes no query.
        /// </summary>
        Task<List<Substrate>> FindPredefinedSubstratesForProductAsync();
    }
}
