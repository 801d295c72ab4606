/*
 * Checks the program's start path. It verifies that the composition root's container can build
 * each registered service and that InitializeViewModel brings up the spectro and the dispenser. It
 * also checks that the start completes on new databases, and how it reacts to an expired licence
 * and to a dispenser reporting fewer canisters than configured. Most tests use the shared
 * UiProgram container; those needing another setup build their own with Build. Their finally
 * blocks restore the database folder or the licence settings, then read UiProgram.Value to point
 * IoC back at the shared container.
 */
namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using Autofac.Core;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;
    using Stubs.SqlServer;
    using Stubs.Udcp;
    using Xunit;

    /// <summary>
    /// The program's start: the composition root's container and the start-up initialisation.
    /// </summary>
    [Collection("UI")]
    public class StartTests
    {
        [Fact]
        public void TheContainerResolvesEveryRegisteredServiceAndDialogFactory()
        {
            var container = UiProgram.Value;

            // A class made with run-time arguments (a dialog view model, an online client) is resolved by its Factory.
            var failed = container.ComponentRegistry.Registrations
                .SelectMany(r => r.Services.OfType<TypedService>().Select(s => (s.ServiceType, Factory: r.Activator.LimitType.GetNestedType("Factory"))))
                .Where(s => !s.ServiceType.ContainsGenericParameters && !IsQuery(s.ServiceType))
                .Where(s => !IsWired(container, s.ServiceType) && (s.Factory == null || !IsWired(container, s.Factory)))
                .Select(s => s.ServiceType.FullName).Distinct();

            // Failures are listed by full type name with duplicates removed, so an empty list
            // means every remaining service or its Factory resolved.
            Assert.Empty(failed);
        }

        [Fact]
        public async Task StartUpInitialisesTheSimulatedSpectroAndTheDispenser()
        {
            // The using on the resolved dispenser service disposes that instance when the test
            // ends.
            using (UiProgram.SeedSpectroAndDispenser("No", "No"))
            using (UiProgram.Value.Resolve<IDispenserService>()) // lets go of the command folder other tests drive
            {
                var start = UiProgram.Value.Resolve<InitializeViewModel>();

                await start.Initialize();

                // Both status texts are compared as one tuple, so a failure shows the two
                // together; neither spinner may remain visible.
                Assert.Equal(("Spectro initialized.", "UDCP initialized."), (start.SpectroStatus, start.UdcpStatus));
                Assert.False(start.ShowSpectroSpinner || start.ShowUdcpSpinner);
            }
        }

        [Fact]
        public async Task TheStartCompletesOnNewDatabases_AndTheDialogsHaveTheirButtonTexts()
        {
            // Pointing SqliteConnectionFactory.Folder at a new folder under Databases makes the
            // container built below start on databases that do not exist yet; the finally block
            // clears the setting and deletes the folder.
            SqliteConnectionFactory.Folder = Path.Combine("Databases", "New" + Guid.NewGuid().ToString("N")); // a new installation's
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SqliteConnectionFactory.Folder);
            try
            {
                // The driver is given an empty canister array.
                using (var container = Build(new AnsweringDialogs()))
                using (new UdcpDriverStandIn(ConfigurationManager.AppSettings["UDCP.CommandPath"], new UdcpDriverStandIn.Canister[0]))
                {
                    // As App.OnStartup: IoC first, then the start-up screen, then the start that the screen shows.
                    CompositionRoot.InitializeIoC(container);
                    // The start-up screen is resolved before StartAsync; Build registers
                    // InitializeViewModel as a single instance, so any later resolve during the
                    // start yields this same object, whose UdcpStatus is checked afterwards.
                    var startupScreen = container.Resolve<InitializeViewModel>();
                    await CompositionRoot.StartAsync(container);
                    Assert.Equal("UDCP initialized.", startupScreen.UdcpStatus);

                    var dialog = container.Resolve<DialogViewModel.Factory>()();
                    // With this cast value, all eight commands are expected to exist, each with
                    // the label listed below.
                    dialog.MessageBoxButtons = (MessageBoxButtons)255;
                    Assert.Equal(
                        new[] { "Ok", "Cancel", "Yes", "No", "Retry", "Abort", "Logout", "Quit" },
                        new[] { dialog.OkCommand, dialog.CancelCommand, dialog.YesCommand, dialog.NoCommand, dialog.RetryCommand, dialog.AbortCommand, dialog.LogoutCommand, dialog.QuitCommand }.Select(c => c?.Label));
                }
            }
            finally
            {
                // The folder setting is reset and the new folder deleted even when the test fails;
                // reading UiProgram.Value then moves IoC back to the shared container, which
                // InitializeIoC above had moved away.
                SqliteConnectionFactory.Folder = null;
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }

                _ = UiProgram.Value;
            }
        }

        [Fact]
        public async Task AnExpiredLicenceShowsTheLicenceExpiredDialogAndQuits()
        {
            var dialogs = new AnsweringDialogs();
            // Enables expiry with the last registration about 800 days back, well beyond the
            // 365-day period that SetLicence writes.
            SetLicence("True", DateTime.Now.AddDays(-800));
            try
            {
                using (var container = Build(dialogs))
                {
                    // StartAsync is expected to throw, so the exception is captured instead of
                    // failing the test.
                    var quit = await Record.ExceptionAsync(() => CompositionRoot.StartAsync(container));

                    // Quitting is WPF's Application.Shutdown, and WPF does not run here: the start ends there.
                    Assert.Equal(new[] { nameof(dialogs.ShowLicenseExpiredDialogAsync) }, dialogs.Shown);
                    // The expected FileNotFoundException has a stack trace passing through
                    // ApplicationService.Quit, showing that the start reached Quit after showing
                    // only the licence-expired dialog.
                    Assert.Contains("ApplicationService.Quit", Assert.IsType<FileNotFoundException>(quit).StackTrace);
                }
            }
            finally
            {
                // Expiry is switched off again in the finally block so that later tests on the
                // shared database start normally.
                SetLicence("False", DateTime.Now);
                _ = UiProgram.Value;
            }
        }

        [Fact]
        public async Task FewerCanistersOnTheDispenserThanConfigured_TheStartAsksTheCanisterMismatchQuestion()
        {
            // Seeding writes two configured canisters; disposing its driver at once frees the
            // command folder for a driver that reports only canister 1.
            UiProgram.SeedSpectroAndDispenser("No", "No").Dispose(); // two canisters configured
            using (new UdcpDriverStandIn(ConfigurationManager.AppSettings["UDCP.CommandPath"], new[] { new UdcpDriverStandIn.Canister(1, "RO", 1000, 500) }))
            using (UiProgram.Value.Resolve<IDispenserService>()) // lets go of the command folder other tests drive
            {
                var localization = UiProgram.Value.Resolve<ILocalizationService>();
                UiProgram.Dialogs.Shown.Clear();
                // The mismatch question is answered Ok; the only message expected is the
                // translated DISPENSERHASLESSCANISTERSABORT text.
                UiProgram.Dialogs.Answer = MessageBoxResult.Ok;

                await UiProgram.Value.Resolve<InitializeViewModel>().Initialize();

                Assert.Equal(new[] { localization.Translate(Translations.DISPENSERHASLESSCANISTERSABORT) }, UiProgram.Dialogs.Shown);
            }
        }

        /// <summary>The program's container as its App builds it, with the dialogs given in place of the WPF ones.</summary>
        private static IContainer Build(AnsweringDialogs dialogs)
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // The given AnsweringDialogs replaces the dialog service, and registering
            // InitializeViewModel as a single instance lets a test resolve the same object the
            // container hands out elsewhere.
            builder.RegisterInstance(dialogs).As<IMessageBoxDialogService>();
            builder.RegisterType<InitializeViewModel>().SingleInstance();
            return builder.Build();
        }

        /// <summary>Sets the licence's expiry (on or off) and its last registration, a year's expiry period.</summary>
        private static void SetLicence(string enabled, DateTime registered)
        {
            using (var c = UiProgram.Value.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Writes three settings, storing the registration time as DateTime ticks in the
                // invariant culture.
                foreach (var (name, value) in new[] { (Settings.GENERALEXPIRYENABLED, enabled), (Settings.GENERALEXPIRYPERIOD, "365"), (Settings.GENERALLASTLICENSEREGISTRATION, registered.Ticks.ToString(CultureInfo.InvariantCulture)) })
                {
                    // An existing row is updated in place; otherwise a new row is added with its
                    // required columns filled, so repeated calls never add a second row for a
                    // setting.
                    var setting = c.CfgGeneralSettings.FirstOrDefault(s => s.OptionName == name)
                        ?? c.CfgGeneralSettings.Add(new CfgGeneralSetting { OptionName = name, InputData = string.Empty, InputType = "Text", DataType = "String", Valid = true });
                    setting.CurrentValue = value;
                }

                c.SaveChanges();
            }
        }

        /// <summary>The queries are registered too (QueriesModule scans their assembly, which holds their handlers).</summary>
        private static bool IsQuery(Type type) =>
            type.GetInterfaces().Concat(new[] { type }).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQuery<>));

        /// <summary>Resolves the service; only a dependency the container lacks counts as a failure, not what a
        /// constructor does with the (empty) databases.</summary>
        private static bool IsWired(IContainer container, Type type)
        {
            try
            {
                container.Resolve(type);
                return true;
            }
            catch (DependencyResolutionException e)
            {
                // A failure whose innermost cause is itself a DependencyResolutionException means
                // a missing registration and returns false; any other inner cause, such as a
                // constructor throwing on empty data, still counts as wired.
                return !(e.GetBaseException() is DependencyResolutionException);
            }
        }
    }
}
