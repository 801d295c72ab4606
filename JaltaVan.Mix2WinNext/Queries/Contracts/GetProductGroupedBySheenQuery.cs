/*
 * Carries the brand, colour, colour collection and tinting systems that the products are found
 * for, with the result grouped by sheen; these four are fixed at construction, and an optional
 * product name search is set afterwards.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;

    /// <summary>
    /// Query to find the products of a brand grouped by sheen.
    /// </summary>
    public class GetProductGroupedBySheenQuery : IQuery<IList<ProductSheenGroup>>
    {
        public GetProductGroupedBySheenQuery(ExtendedBrand brand, FoundColor color, BrandColorCollection colorCollection, IEnumerable<CfgTintingSystem> tintingSystems)
        {
            this.Brand = brand;
            this.Color = color;
            this.ColorCollection = colorCollection;
            this.TintingSystems = tintingSystems;
        }

        public ExtendedBrand Brand { get; }

        public FoundColor Color { get; }

        public BrandColorCollection ColorCollection { get; }

        public IEnumerable<CfgTintingSystem> TintingSystems { get; }

        /// <summary>
        /// Null unless a caller sets it after construction.
        /// </summary>
        public string ProductSearchName { get; set; }
    }
}
