namespace Mix2WinNext.Tests.Services2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.CommandHandlers.IoC;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.MixManExportProcessor;
    using JaltaVan.Mix2WinNext.QueryHandlers.IoC;
    using JaltaVan.Mix2WinNext.Services.Advertisements;
    using JaltaVan.Mix2WinNext.Services.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.History;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;
    using JaltaVan.Mix2WinNext.Services.Info;
    using JaltaVan.Mix2WinNext.Services.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Scheduling;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using Xunit;

    /// <summary>
    /// The program's container for the issue-9 services: the composition root, the databases (on the SQL Server
    /// stand-in), logging, commands, queries and Music modules, and the services registered as ServicesModule
    /// registers them; IoC over it as the program's start sets it.
    /// </summary>
    public sealed class ServicesFixture : IDisposable
    {
        public ServicesFixture()
        {
            Databases.PresentationCoreStandIn.Install();
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            builder.RegisterModule<DatabasesModule>();
            builder.RegisterModule<LoggingModule>();
            builder.RegisterModule<CommandsModule>();
            builder.RegisterModule<QueriesModule>();
            builder.RegisterModule<MusicModule>();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync.OnlineSync>()
                .WithParameter(new TypedParameter(typeof(IDispenserService), null)); // the dispenser driver: not on these paths

            // As ServicesModule registers them.
            builder.RegisterType<SettingsService>().As<ISettingsService>();
            builder.RegisterType<UserLevelService>().As<IUserLevelService>();
            builder.RegisterType<LicenseService>().As<ILicenseService>().SingleInstance();
            builder.RegisterType<LocalizationService>().As<ILocalizationService>().SingleInstance();
            builder.RegisterType<MessengerService>().As<IMessengerService>().SingleInstance();
            builder.RegisterType<MusicService>().As<IMusicService>().SingleInstance();
            builder.RegisterType<Mix2WinNextInformationService>().As<IMix2WinNextInformationService>();
            builder.RegisterType<CMMService>().As<ICMMService>();
            builder.RegisterType<ComputerInfo>().As<IComputerInfo>().SingleInstance();
            builder.RegisterType<SqlDataContext>().As<ISqlDataContext>();
            builder.RegisterType<DatabaseHelper>().As<JaltaVan.Mix2WinNext.Common.Data.IDatabaseHelper>();
            builder.RegisterType<BackupFilesHelper>().As<IBackupFilesHelper>();
            builder.RegisterType<PromotionManager>().As<IPromotionManager>().SingleInstance();
            builder.RegisterType<AdvertisementService>().As<JaltaVan.Mix2WinNext.Services.Contracts.Advertisements.IAdvertisementService>().SingleInstance();
            builder.RegisterType<TimerAdapter>().As<IScheduler>();
            builder.RegisterType<ZipFileHandler>().As<IZipFileHandler>();
            builder.RegisterType<DatabaseUpgradeService>().As<IDatabaseUpgradeService>().SingleInstance();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Logging.DatabaseUpgradeLogger>().AsImplementedInterfaces(); // DbUp's IUpgradeLog
            builder.RegisterType<PricesService>().As<IPricesService>();
            builder.RegisterType<PriceCalculator>().As<IPriceCalculator>();
            builder.RegisterType<ERPExportService>().As<IERPExportService>();
            builder.RegisterType<CsvExportService>().As<ICsvExportService>().SingleInstance();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Spectro.GlossService>().As<JaltaVan.Mix2WinNext.Services.Spectro.IGlossService>();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Acropolis.AcropolisService>().As<JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.IAcropolisService>();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Factories.AcropolisRecipeBasedDispenseColorantFactory>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<BrandsService>().As<IBrandsService>();
            builder.RegisterType<RecipeService>().As<IRecipeService>()
                .WithParameter(new TypedParameter(typeof(JaltaVan.Mix2WinNext.Online.Contracts.Recipes.IRecipeProvider), null)); // online recipes: not on these paths
            builder.RegisterType<CanSizeService>().As<ICanSizeService>();
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.OwnColors.OwnColorsService>().As<JaltaVan.Mix2WinNext.Services.Contracts.OwnColors.IOwnColorsService>();
            builder.RegisterType<DeliveryService>().As<IDeliveryService>();
            builder.RegisterType<CustomerCleanService>().As<ICustomerCleanService>().SingleInstance();
            builder.RegisterType<BrandOutputService>().As<IBrandOutputService>().SingleInstance();
            builder.RegisterType<ExportProcessor>().As<IExportProcessor>();
            builder.RegisterType<DatabaseBackupService>().As<IDatabaseBackupService>().SingleInstance();
            builder.RegisterType<GuidPasswordFactory>().As<IGuidPasswordFactory>();
            builder.RegisterType<UniqueColorPropertiesFactory>().As<IUniqueColorPropertiesFactory>();
            builder.RegisterType<TintingSystemCombiService>().As<ITintingSystemCombiService>();
            builder.RegisterType<LanguageService>().As<ILanguageService>();
            builder.RegisterType<RoleService>().As<IRoleService>();
            builder.RegisterType<UserService>().As<IUserService>();
            builder.RegisterType<CustomersService>().As<ICustomersService>();
            builder.RegisterType<PredefinedSubstrateService>().As<IPredefinedSubstrateService>();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<SystemInfoAndScheduleTests.ViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<SystemInfoAndScheduleTests.OtherViewModel>().AsSelf().SingleInstance();

            // WMI is host-bound: here it answers that there are no management objects (see NoManagementObjects).
            builder.RegisterType<NoManagementObjects>().As<IManagementObjectQueryHandler>();
            this.Container = builder.Build();
            IoC.Initialize((type, key) => this.Container.Resolve(type), type => ((IEnumerable<object>)this.Container.Resolve(typeof(IEnumerable<>).MakeGenericType(type))).ToList());
        }

        public IContainer Container { get; }

        public T Resolve<T>() => this.Container.Resolve<T>();

        /// <summary>Sets (adding where missing) main database settings rows of the given kind.</summary>
        public void SetSettings<TSetting>(Func<MainDbContext, System.Data.Entity.DbSet<TSetting>> set, params string[] namesAndValues)
            where TSetting : EFSettingBaseEx, new()
        {
            using (var context = this.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                for (var i = 0; i < namesAndValues.Length; i += 2)
                {
                    var name = namesAndValues[i];
                    var row = set(context).FirstOrDefault(s => s.OptionName == name);
                    if (row == null)
                    {
                        row = set(context).Add(new TSetting { OptionName = name, InputData = "Text", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                    }

                    row.CurrentValue = namesAndValues[i + 1];
                }

                context.SaveChanges();
            }
        }

        /// <summary>Adds a dispenser with its minimum dose where the main database has none (AcropolisService reads it).</summary>
        public void SeedDispenser()
        {
            using (var context = this.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                if (!context.CfgDispensers.Any())
                {
                    context.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Dispenser" });
                    context.CfgDispenserOptions.Add(new CfgDispenserOption { DispenserId = 1, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "Text", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                    context.SaveChanges();
                }
            }
        }

        public void Dispose() => this.Container.Dispose();
    }

    /// <summary>
    /// Stands in for WMI (System.Management), which is Windows-bound: no management object answers a query.
    /// </summary>
    public class NoManagementObjects : IManagementObjectQueryHandler
    {
        public IEnumerable<IManagementObjectAccessor> ExecuteQuery(string query) => Enumerable.Empty<IManagementObjectAccessor>();
    }

    [CollectionDefinition("Services2")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
