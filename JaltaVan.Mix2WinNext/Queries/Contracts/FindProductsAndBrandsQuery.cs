/*
 * Holds only a sequence of tinting systems, kept by reference as passed, for a query returning
 * products paired with their brands as a list of ProductAndBrand.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;

    /// <summary>
    /// Query to find the products of every brand.
    /// </summary>
    public class FindProductsAndBrandsQuery : IQuery<IList<ProductAndBrand>>
    {
        public FindProductsAndBrandsQuery(IEnumerable<CfgTintingSystem> tintingSystems)
        {
            this.TintingSystems = tintingSystems;
        }

        public IEnumerable<CfgTintingSystem> TintingSystems { get; }
    }
}
