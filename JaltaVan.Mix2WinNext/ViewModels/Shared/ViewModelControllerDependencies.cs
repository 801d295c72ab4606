/*
 * Groups fourteen services into one object. The constructor sets each one once, and each is
 * exposed as a get-only property. Holding all of them in one instance means they can be resolved
 * and handed over together instead of one by one.
 */
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    /// <summary>
    /// The services every <see cref="ViewModelController"/> takes, resolved together.
    /// </summary>
    public class ViewModelControllerDependencies : IViewModelControllerDependencies
    {
        /// <summary>
        /// Stores each argument unchanged. No argument is checked for null, so a missing service
        /// goes unnoticed here and only fails when a caller first uses the matching property.
        /// </summary>
        public ViewModelControllerDependencies(
            ILocalizationService localizationService,
            ITopMenuService topMenuService,
            IMessengerService messengerService,
            IMessageBoxDialogService messageBoxDialogService,
            ISettingsService settingsService,
            IDispenserService dispenserService,
            INavigationService navigationService,
            ISpectroService spectroService,
            IProductService productService,
            IRecipeService recipeService,
            ILogger logger,
            IBrandsService brandsService,
            IBusyIndicatorMessage busyIndicatorMsg,
            ITrainingMode trainingMode)
        {
            LocalizationService = localizationService;
            TopMenuService = topMenuService;
            MessengerService = messengerService;
            MessageBoxDialogService = messageBoxDialogService;
            SettingsService = settingsService;
            DispenserService = dispenserService;
            NavigationService = navigationService;
            SpectroService = spectroService;
            ProductService = productService;
            RecipeService = recipeService;
            Logger = logger;
            BrandsService = brandsService;
            // When the given instance is a BusyIndicatorMessage, its Show and Hide methods return
            // new messages that carry the same Guid. Every message built from this property
            // therefore shares that one Guid.
            BusyIndicatorMsg = busyIndicatorMsg;
            TrainingMode = trainingMode;
        }

        /// <summary>
        /// The properties have no setters, so a service cannot be swapped after construction; a
        /// different service needs a new dependencies object.
        /// </summary>
        public ILocalizationService LocalizationService { get; }
        public ITopMenuService TopMenuService { get; }
        public IMessengerService MessengerService { get; }
        public IMessageBoxDialogService MessageBoxDialogService { get; }
        public ISettingsService SettingsService { get; }
        public IDispenserService DispenserService { get; }
        public INavigationService NavigationService { get; }
        public ISpectroService SpectroService { get; }
        public IProductService ProductService { get; }
        public IRecipeService RecipeService { get; }
        public ILogger Logger { get; }
        public IBrandsService BrandsService { get; }
        public IBusyIndicatorMessage BusyIndicatorMsg { get; }
        public ITrainingMode TrainingMode { get; }
    }
}
