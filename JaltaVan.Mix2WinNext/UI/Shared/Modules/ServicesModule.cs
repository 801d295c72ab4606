/*
 * Registers the application's core services, helpers, calculators and factories with Autofac, each
 * exposed under one interface so consumers depend on the contract rather than the class.
 * Registrations without a lifetime call produce a new instance per resolution, while
 * SingleInstance ones are built once for the container and shared. Some registrations come from
 * other assemblies, including colour calculation, conversion and comparison types and a DbUp
 * logging interface, and are named through using aliases or partial namespaces. Call order does
 * not matter here, except that a later registration of the same interface would replace an earlier
 * one as the default.
 */
namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Data;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Common.Shared;
    using JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses;
    using JaltaVan.Mix2WinNext.Online.Implementation.Jobs;
    using JaltaVan.Mix2WinNext.Printing;
    using JaltaVan.Mix2WinNext.Services.Advertisements;
    using JaltaVan.Mix2WinNext.Services.AntiCounterfit;
    using JaltaVan.Mix2WinNext.Services.ColorScheming;
    using JaltaVan.Mix2WinNext.Services.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Advertisements;
    using JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit;
    using JaltaVan.Mix2WinNext.Services.Contracts.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation;
    using JaltaVan.Mix2WinNext.Services.Contracts.MorningClean;
    using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
    using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;
    using JaltaVan.Mix2WinNext.Services.Factories;
    using JaltaVan.Mix2WinNext.Services.History;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;
    using JaltaVan.Mix2WinNext.Services.Info;
    using JaltaVan.Mix2WinNext.Services.InShopCalculation;
    using JaltaVan.Mix2WinNext.Services.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Logging;
    using JaltaVan.Mix2WinNext.Services.MorningClean;
    using JaltaVan.Mix2WinNext.Services.OwnColors;
    using JaltaVan.Mix2WinNext.Services.Scheduling;
    using JaltaVan.Mix2WinNext.Services.Spectro;
    using JaltaVan.Mix2WinNext.Services.TopMenu;
    using JaltaVan.Mix2WinNext.UI.Shared.Services;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Spectro;
    using Autofac;

    using ColorClasses = JaltaVan.Valviza.ColorClasses;
    using ColorSchemeCalculations = JaltaVan.ColorScheming;
    using SpectroCalculator = JaltaVan.Mix2WinNext.ViewModels.Shared.SpectroCalculator;
    /// <summary>
    /// Module to register services.
    /// </summary>
    public class ServicesModule : ModuleBase
    {
        /// <summary>
        /// Load the services module.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            // Calling the base Load keeps any registrations a parent module adds; Autofac.Module's
            // own Load adds none.
            base.Load(builder);
            // One registry instance is shared, so every component that receives
            // IPausableServiceRegistry sees the same object; a per-resolution lifetime would give
            // each consumer its own separate registry.
            builder.RegisterType<PausableServiceRegistry>().As<IPausableServiceRegistry>().SingleInstance();
            // NavigationService is shared for the container's lifetime, and any non-singleton it
            // takes in its constructor is resolved once and kept with it rather than refreshed per
            // use.
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            // These services have the default lifetime: each constructor parameter or Resolve call
            // that asks for, say, IBrandsService gets a new BrandsService, so two consumers never
            // hold the same instance.
            builder.RegisterType<BrandsService>().As<IBrandsService>();
            builder.RegisterType<ColorService>().As<IColorService>();
            builder.RegisterType<ColorCollectionService>().As<IColorCollectionService>();
            builder.RegisterType<ProductService>().As<IProductService>();
            builder.RegisterType<RecipeService>().As<IRecipeService>();
            builder.RegisterType<SettingsService>().As<ISettingsService>();
            builder.RegisterType<CanSizeService>().As<ICanSizeService>();
            builder.RegisterType<PricesService>().As<IPricesService>();
            builder.RegisterType<CustomersService>().As<ICustomersService>();
            builder.RegisterType<LanguageService>().As<ILanguageService>();
            builder.RegisterType<RoleService>().As<IRoleService>();
            builder.RegisterType<UserService>().As<IUserService>();
            builder.RegisterType<UserLevelService>().As<IUserLevelService>();
            // LicenseService is SingleInstance among per-dependency neighbours, so one object
            // answers all license queries for the container's lifetime.
            builder.RegisterType<LicenseService>().As<ILicenseService>().SingleInstance();
            builder.RegisterType<TopMenuService>().As<ITopMenuService>();
            builder.RegisterType<TintingSystemCombiService>().As<ITintingSystemCombiService>();
            builder.RegisterType<PriceCalculator>().As<IPriceCalculator>();
            builder.RegisterType<InShopCalculator>().As<IInShopCalculator>();
            builder.RegisterType<DeliveryService>().As<IDeliveryService>();
            builder.RegisterType<OwnColorsService>().As<IOwnColorsService>();
            builder.RegisterType<BrandOutputService>().As<IBrandOutputService>().SingleInstance();
            builder.RegisterType<Mix2WinNextInformationService>().As<IMix2WinNextInformationService>();
            builder.RegisterType<MachineStatusService>().As<IMachineStatusService>();
            builder.RegisterType<PaintMediumAndUsageService>().As<IPaintMediumAndUsageService>();
            // LabelPrintingService is the implementation behind IPrinterService, so anything
            // asking for a printer service receives the label printing service.
            builder.RegisterType<LabelPrintingService>().As<IPrinterService>();
            builder.RegisterType<RemarksService>().As<IRemarksService>();
            builder.RegisterType<UndercoatService>().As<IUndercoatService>();
            builder.RegisterType<ERPExportService>().As<IERPExportService>();
            builder.RegisterType<DatabaseService>().As<IDatabaseService>();
            builder.RegisterType<DeliveryStatisticsService>().As<IDeliveryStatisticsService>();
            builder.RegisterType<PredefinedSubstrateService>().As<IPredefinedSubstrateService>();
            builder.RegisterType<ExportResponseProcessor>().As<IExportResponseProcessor>();
            // SqlDataContext is per dependency: two services that each resolve ISqlDataContext get
            // two distinct contexts, while a singleton that takes one keeps it for the container's
            // lifetime.
            builder.RegisterType<SqlDataContext>().As<ISqlDataContext>();

            builder.RegisterType<DatabaseHelper>().As<IDatabaseHelper>();
            builder.RegisterType<BackupFilesHelper>().As<IBackupFilesHelper>();
            builder.RegisterType<SecurityHelper>().As<ISecurityHelper>();
            // The SpectroCalculator alias at the top binds this name to the ViewModels.Shared
            // class, so the imported Spectro namespaces cannot make the name ambiguous.
            builder.RegisterType<SpectroCalculator>().As<ISpectroCalculator>();
            builder.RegisterType<CMMService>().As<ICMMService>();
            builder.RegisterType<GlossService>().As<IGlossService>();
            builder.RegisterType<ApplicationResourceRetriever>().As<IApplicationResourceRetriever>();
            // From here on, most registrations are SingleInstance. Changing any of them to
            // per-dependency would give each consumer its own object and split whatever state it
            // holds.
            builder.RegisterType<DispenseCorrectionService>().As<IDispenseCorrectionService>().SingleInstance();
            builder.RegisterType<DispenserService>().As<IDispenserService>().SingleInstance();
            builder.RegisterType<RecoverableService>().As<IRecoverableService>().SingleInstance();
            builder.RegisterType<LeftOverService>().As<ILeftOverService>().SingleInstance();
            builder.RegisterType<LocalizationService>().As<ILocalizationService>().SingleInstance();
            builder.RegisterType<AdvertisementService>().As<IAdvertisementService>().SingleInstance();
            builder.RegisterType<PromotionManager>().As<IPromotionManager>().SingleInstance();
            builder.RegisterType<MessengerService>().As<IMessengerService>().SingleInstance();
            builder.RegisterType<CanisterColorantService>().As<ICanisterColorantService>();
            builder.RegisterType<MorningCleanService>().As<IMorningCleanService>().SingleInstance();
            builder.RegisterType<DatabaseBackupService>().As<IDatabaseBackupService>().SingleInstance();
            builder.RegisterType<MusicService>().As<IMusicService>().SingleInstance();
            builder.RegisterType<QueueService>().As<IQueueService>().SingleInstance();
            builder.RegisterType<ComputerInfo>().As<IComputerInfo>().SingleInstance();
            // ManagementObjectQueryHandler is per dependency even though ComputerInfo above is a
            // singleton; if ComputerInfo takes the handler in its constructor, it keeps that one
            // handler for good.
            builder.RegisterType<ManagementObjectQueryHandler>().As<IManagementObjectQueryHandler>();
            builder.RegisterType<DatabaseUpgradeService>().As<IDatabaseUpgradeService>().SingleInstance();
            builder.RegisterType<ApplicationVersionService>().As<IApplicationVersionService>().SingleInstance();
            builder.RegisterType<TrainingMode>().As<ITrainingMode>().SingleInstance();
            builder.RegisterType<TintingSystemService>().As<ITintingSystemService>().SingleInstance();
            builder.RegisterType<ConvertUserDatabaseService>().As<IConvertUserDatabaseService>().SingleInstance();
            builder.RegisterType<DispenseEntityFactory>().As<IDispenseEntityFactory>().SingleInstance();
            builder.RegisterType<CsvExportService>().As<ICsvExportService>().SingleInstance();
            builder.RegisterType<AntiColorantCounterfitValidator>().As<IAntiColorantCounterfitValidator>().SingleInstance();
            builder.RegisterType<CustomerCommentsService>().As<ICustomerCommentsService>().SingleInstance();
            builder.RegisterType<CustomerCleanService>().As<ICustomerCleanService>().SingleInstance();
            // The three colorant factories are each registered only under their own interface, so
            // a consumer picks one by requesting that interface, and asking for a common base type
            // would not find them through these registrations.
            builder.RegisterType<AcropolisRecipeBasedDispenseColorantFactory>().As<IAcropolisRecipeBasedDispenseColorantFactory>().SingleInstance();
            builder.RegisterType<MixManRecipeBasedDispenseColorantFactory>().As<IMixManRecipeBasedDispenseColorantFactory>().SingleInstance();
            builder.RegisterType<DeliveryBasedDispenseColorantFactory>().As<IDeliveryBasedDispenseColorantFactory>().SingleInstance();
            // TimerAdapter is the IScheduler implementation and is per dependency, so each
            // consumer gets its own adapter instance rather than a shared one.
            builder.RegisterType<TimerAdapter>().As<IScheduler>();
            builder.RegisterType<ApplicationService>().As<IApplicationService>().SingleInstance();
            // ColorClasses and ColorSchemeCalculations are the using aliases for
            // JaltaVan.Valviza.ColorClasses and JaltaVan.ColorScheming, defined at the top of the
            // namespace.
            builder.RegisterType<ColorClasses.ColorClassesCalculator>().As<ColorClasses.IColorClassesCalculator>();
            builder.RegisterType<ColorSchemeCalculations.ColorSchemeCalculator>().As<ColorSchemeCalculations.IColorSchemeCalculator>();
            // Valviza is looked up through the enclosing namespaces rather than through a using
            // directive. The comparer is exposed as IdE2000Comparer, with a new instance per
            // resolution.
            builder.RegisterType<Valviza.ColorSpaces.Comparers.dE2000Comparer>().As<Valviza.ColorSpaces.Comparers.Interfaces.IdE2000Comparer>();
            builder.RegisterType<ColorSchemingService>().As<IColorSchemingService>().SingleInstance();
            // DatabaseUpgradeLogger is bound to DbUp's IUpgradeLog interface, so whatever resolves
            // that interface from this container writes through this logger.
            builder.RegisterType<DatabaseUpgradeLogger>().As<DbUp.Engine.Output.IUpgradeLog>();
            builder.RegisterType<Valviza.ColorSpaces.Comparers.dEcmcComparer>().As<Valviza.ColorSpaces.Comparers.Interfaces.IdEcmcComparer>();
            builder.RegisterType<Valviza.ColorCalculations.Calculator>().As<Valviza.ColorCalculations.Interop.ICalculator>();
            builder.RegisterType<Valviza.ColorSpaces.Converters.LabConverter>().As<Valviza.ColorSpaces.Converters.Interfaces.ILabConverter>();
            // The two factories that close the list use the default lifetime, so each resolution
            // creates a new factory object.
            builder.RegisterType<GuidPasswordFactory>().As<IGuidPasswordFactory>();
            builder.RegisterType<UniqueColorPropertiesFactory>().As<IUniqueColorPropertiesFactory>();
        }
    }
}
