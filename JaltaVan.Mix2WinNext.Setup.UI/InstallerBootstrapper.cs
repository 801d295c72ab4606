/*
 * Entry point the Burn engine calls through the assembly attribute. Run records the bundle's
 * source folder, builds the Autofac container and shows MainWindow bound to the RootViewModel. It
 * then blocks in the WPF dispatcher until the window closes. BuildContainer adds the installer's
 * registrations on top of the shared CompositionRoot ones, so the Installer, the state machine and
 * the view models each resolve as a single shared instance.
 */
using System.IO;
using System.Windows.Threading;
using Autofac;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Setup.UI;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Installation;
using JaltaVan.Mix2WinNext.Setup.UI.Processing;
using JaltaVan.Mix2WinNext.Setup.UI.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Stateless;

[assembly: BootstrapperApplication(typeof(InstallerBootstrapper))]

namespace JaltaVan.Mix2WinNext.Setup.UI
{
    /// <summary>
    /// The managed bootstrapper application the Burn engine loads: builds the container, shows the installer's window and runs its dispatcher.
    /// </summary>
    public class InstallerBootstrapper : BootstrapperApplication
    {
        /// <summary>
        /// Gets the folder the bundle was started from, which holds the data the installer copies and offers.
        /// </summary>
        public static string OriginalSourceFolder { get; internal set; }

        protected override void Run()
        {
            // WixBundleOriginalSource is the full path of the bundle file; keeping only its
            // directory gives the folder the bundle sits in.
            OriginalSourceFolder = Path.GetDirectoryName(Engine.StringVariables["WixBundleOriginalSource"]);

            using (var container = BuildContainer(this))
            {
                var rootViewModel = container.Resolve<RootViewModel>();
                var window = new MainWindow(rootViewModel);
                // Closing the window shuts the dispatcher down, which is what lets Dispatcher.Run
                // return.
                window.Closed += (sender, e) => Dispatcher.CurrentDispatcher.InvokeShutdown();
                window.Show();

                Dispatcher.Run();

                // The engine is told to quit with code 0 here unless the root view model's state
                // is Closing.
                if (rootViewModel.State != InstallerStates.Closing)
                {
                    Engine.Quit(0);
                }
            }
        }

        /// <summary>
        /// Builds the program's container with the installer's classes and initialises <see cref="IoC"/> with it.
        /// </summary>
        internal static IContainer BuildContainer(BootstrapperApplication bootstrapper)
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);

            builder.RegisterInstance(bootstrapper).As<BootstrapperApplication>();
            // Registered as an instance, so every component that resolves it gets the same
            // machine, starting in Initial.
            builder.RegisterInstance(new StateMachine<InstallerStates, InstallerTriggers>(InstallerStates.Initial));
            // SingleInstance matters here: the Installer's constructor subscribes to engine
            // events, so each extra instance would handle them again.
            builder.RegisterType<Installer>().As<IInstaller>().SingleInstance();
            builder.RegisterTypes(
                typeof(RootViewModel),
                typeof(WelcomeViewModel),
                typeof(LicenseViewModel),
                typeof(InstallationViewModel),
                typeof(SimpleInstallationViewModel),
                typeof(ProfileViewModel),
                typeof(SelectBrandsViewModel),
                typeof(ApplyBrandsViewModel),
                typeof(V18ServicesViewModel),
                typeof(InstallerViewModel),
                typeof(RequireRebootViewModel)).SingleInstance();
            builder.RegisterType<BrandHandler>().As<IHandler>();
            builder.RegisterType<CopyV18SettingsHandler>().As<IHandler>();
            builder.RegisterType<ProfileHandler>().As<IHandler>();
            builder.RegisterType<RequiredFilesCopyHandler>().As<IHandler>();
            builder.RegisterType<UserDataHandler>().As<IHandler>();

            var container = builder.Build();
            CompositionRoot.InitializeIoC(container);

            return container;
        }
    }
}
