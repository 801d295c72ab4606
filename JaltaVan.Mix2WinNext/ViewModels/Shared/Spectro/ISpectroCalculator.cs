/*
 * Contract for an asynchronous lookup that turns a measured color, brand, product and search
 * method into a list of color or recipe items. Optional arguments cover colorant usage,
 * translucency with a layer thickness percentage, and background. FirstColumnName supplies a
 * header for the first column.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Enums;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Spectro
{
    public interface ISpectroCalculator
    {
        Task<ObservableCollection<ColorOrRecipeListItem>> GetColorsAsync(ExtendedBrand brand,
            Product selectedProduct, SpectroMeasuredColor measuredColor,
            SpectroSearchMethod searchMethod, ColorantSet colorantUsage = null,
            bool isTranslucent = false, int layerThicknessPercentage = 0,
            RgbBackground selectedBackground = null);
        string FirstColumnName { get; }
    }
}
