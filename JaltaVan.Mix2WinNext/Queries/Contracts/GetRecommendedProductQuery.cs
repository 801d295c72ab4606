/*
 * Extends the available-products query with a paint medium and a paint use. Brand, color, color
 * collection and tinting systems are passed to the FindAvailableProductsQuery base constructor,
 * which runs before the two extra criteria are stored here.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;

    public class GetRecommendedProductQuery : FindAvailableProductsQuery
    {
        public GetRecommendedProductQuery(
            ExtendedBrand selectedBrand,
            FoundColor selectedColor,
            BrandColorCollection colorCollection,
            PaintMedium paintMedium,
            PaintUse paintUse,
            IEnumerable<CfgTintingSystem> tintingSystems)
            : base(selectedBrand, selectedColor, colorCollection, tintingSystems)
        {
            // Both values are stored as passed, without checks.
            PaintMedium = paintMedium;
            PaintUse = paintUse;
        }

        public PaintMedium PaintMedium { get; }

        public PaintUse PaintUse { get; }
    }
}
