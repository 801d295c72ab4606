/*
 * Holds the read-only inputs for a recipe lookup: the brand, the product, whether the result is
 * translucent, a layer thickness percentage and the chosen background.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    public interface IRecipeParams
    {
        bool IsTranslucent { get; }
        int LayerThicknessPercentage { get; }
        RgbBackground SelectedBackground { get; }

        ExtendedBrand Brand { get; }
        Product Product { get; }
    }
}
