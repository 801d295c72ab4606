/*
 * Bundles fourteen services a view-model controller uses into one contract: localization, top
 * menu, messaging, message boxes, settings, dispenser, navigation, spectro, products, recipes,
 * logging, brands, busy indicator and training mode. A consumer can take this one dependency
 * instead of fourteen separate ones.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    public interface IViewModelControllerDependencies
    {
        ILocalizationService LocalizationService { get; }
        ITopMenuService TopMenuService { get; }
        IMessengerService MessengerService { get; }
        IMessageBoxDialogService MessageBoxDialogService { get; }
        ISettingsService SettingsService { get; }
        IDispenserService DispenserService { get; }
        INavigationService NavigationService { get; }
        ISpectroService SpectroService { get; }
        IProductService ProductService { get; }
        IRecipeService RecipeService { get; }
        ILogger Logger { get; }
        IBrandsService BrandsService { get; }
        IBusyIndicatorMessage BusyIndicatorMsg { get; }
        ITrainingMode TrainingMode { get; }
    }
}
