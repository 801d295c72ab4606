// -----------------------------------------------------------------------
// <summary>
// The program's composition root: builds the Autofac container the way the modules register the program's classes,
// initialises IoC over it and starts what the program starts at start-up.
// It needs no WPF, so the tests, the program and the setup UI build their container through it; the program adds its
// WPF dialog service (IMessageBoxDialogService) on top.
// </summary>
// -----------------------------------------------------------------------
namespace JaltaVan.Mix2WinNext
{
    using System.Threading.Tasks;
    using Autofac;
    using Autofac.Extras.CommonServiceLocator;
    using CommonServiceLocator;
    using JaltaVan.Mix2WinNext.CommandHandlers.IoC;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts;
    using JaltaVan.Mix2WinNext.MixManExportProcessor;
    using JaltaVan.Mix2WinNext.QueryHandlers.IoC;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.MorningClean;
    using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
    using JaltaVan.Mix2WinNext.Services.Udcp;
    using JaltaVan.Mix2WinNext.Services.Udcp.Commands;
    using JaltaVan.Mix2WinNext.Services.Udcp.Driver;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;
    using JaltaVan.Mix2WinNext.UI.Shared.Services;

    /// <summary>
    /// Builds the program's container and starts the program's services.
    /// </summary>
    public static class CompositionRoot
    {
        #region Methods

        /// <summary>
        /// Builds the container with every module of the program.
        /// </summary>
        /// <returns>The container.</returns>
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            Register(builder);
            return builder.Build();
        }

        /// <summary>
        /// Registers the program's modules and the classes they leave unregistered.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        public static void Register(ContainerBuilder builder)
        {
            builder.RegisterModule(new LoggingModule());
            builder.RegisterModule(new QueriesModule());
            builder.RegisterModule(new CommandsModule());
            builder.RegisterModule(new ServicesModule());
            builder.RegisterModule(new SpectrosModule());
            builder.RegisterModule(new MusicModule());
            builder.RegisterModule(new ExternalUpdatesModule());
            builder.RegisterModule(new DatabasesModule());

            // What the modules leave unregistered: the busy message, the dialog view models (with their Factory
            // delegates), the view models' common dependencies and the start-up screen. IMessageBoxDialogService, the
            // WPF dialogs (JaltaVan.Mix2WinNext.UI.Shared), is registered by the program's App.
            builder.RegisterType<BusyIndicatorMessage>().As<IBusyIndicatorMessage>();
            builder.RegisterType<ViewModelControllerDependencies>().As<IViewModelControllerDependencies>();
            builder.RegisterAssemblyTypes(typeof(DialogViewModel).Assembly)
                .Where(type => type.Namespace == typeof(DialogViewModel).Namespace && type.Name.EndsWith("ViewModel"));
            builder.RegisterType<InitializeViewModel>();

            // The UDCP classes DispenserService works through.
            builder.RegisterType<UdcpService>().As<IUdcpService>().SingleInstance();
            builder.RegisterType<UdcpDriverFactory>().AsSelf();
            builder.RegisterType<DispenseCommandFactory>().AsImplementedInterfaces();
            builder.RegisterType<UdcpCommandFactory>().AsImplementedInterfaces();
            builder.RegisterType<FileWatcherFactory>().As<IFileWatcherFactory>();
            builder.RegisterType<Processes>().As<IProcesses>();

            // The Flink / NovaFlow dispense-job export.
            builder.RegisterType<Services.Implementations.DispenseJobExportService>().As<IDispenseJobExportService>();

            // The brand export (MixMan) processor BrandOutputService and the file watchers take, and its zip files.
            builder.RegisterType<ExportProcessor>().As<IExportProcessor>();
            builder.RegisterType<ZipFileHandler>().As<IZipFileHandler>();
            // Mix2Win Online 2.0 (the 023 contracts): the login, and the online colours and recipes ColorService and
            // RecipeService take.
            builder.RegisterType<Online.Implementation.Authorization.AuthorizationService>().As<Online.Contracts.Authorization.IAuthorizationService>().SingleInstance();
            builder.RegisterType<Online.Implementation.OnlineColorProvider>().As<Services.Contracts.IColorProvider>();
            builder.RegisterType<Online.Implementation.Recipes.OnlineRecipeProvider>().As<Online.Contracts.Recipes.IRecipeProvider>();
        }

        /// <summary>
        /// Initialises <see cref="IoC"/> (and the common service locator) over the container.
        /// </summary>
        /// <param name="container">The container.</param>
        public static void InitializeIoC(IContainer container)
        {
            var locator = new AutofacServiceLocator(container);
            ServiceLocator.SetLocatorProvider(() => locator);
            IoC.Initialize(locator.GetInstance, locator.GetAllInstances);
        }

        /// <summary>
        /// Starts the program: initialises IoC, checks the licence (an expired one shows the licence-expired dialog,
        /// which quits while it stays expired), initialises the spectro and the dispenser, then the file watchers and
        /// the scheduled services.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>The task.</returns>
        public static async Task StartAsync(IContainer container)
        {
            InitializeIoC(container);

            // An expired licence: the dialog quits while it stays expired, and nothing else starts.
            var license = container.Resolve<ILicenseService>();
            if (license.IsLicenseExpired())
            {
                await container.Resolve<IApplicationService>().OnLicenseExpiredAsync().ConfigureAwait(true);
                if (license.IsLicenseExpired())
                {
                    return;
                }
            }

            var directoryWatcher = container.Resolve<IDirectoryWatcherService>();
            directoryWatcher.Initialize();

            await container.Resolve<InitializeViewModel>().Initialize().ConfigureAwait(true);

            directoryWatcher.Initialize(true);
            container.Resolve<IMorningCleanService>().StartAutomaticMorningClean();
            container.Resolve<IDatabaseBackupService>().StartScheduledDatabaseBackups();
            container.Resolve<ICustomerCleanService>().Initialize();
            container.Resolve<IMusicService>().Start();
        }

        #endregion
    }
}
