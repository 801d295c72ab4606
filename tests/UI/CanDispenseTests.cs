/*
 * Drives CanDispenseViewModel's dispensing and result handling against the program's container.
 * UiProgram seeds the Main database and starts UdcpDriverStandIn, so the tests can inspect the
 * commands the driver received. A private DispenseScreen subclass exposes the protected
 * DispenseAsync and OnUdcpResult, and records each can number passed to BeforeDispensing. Dialog
 * answers come from UiProgram.Dialogs, whose Shown list is cleared first so the assertions count
 * only this test's messages.
 */
namespace Mix2WinNext.Tests.UI
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
    using JaltaVan.Mix2WinNext.Services.Udcp;
    using JaltaVan.Mix2WinNext.Services.Udcp.Enums;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using SharpConfig;
    using Xunit;

    /// <summary>
    /// CanDispenseViewModel.DispenseAsync through the program's dispenser service and the UDCP driver stand-in.
    /// </summary>
    [Collection("UI")]
    public class CanDispenseTests
    {
        [Fact]
        public async Task DispenseAsksForTheFirstCanDispensesItAndTellsTheJobIsDone()
        {
            // "FirstCan" is the next-can-message option and "Yes" the job-completion-messages
            // setting; disposing the driver when the using ends stops it in the command folder.
            using (var driver = UiProgram.SeedSpectroAndDispenser("FirstCan", "Yes"))
            using (var dispenser = UiProgram.Value.Resolve<IDispenserService>()) // lets go of the command folder other tests drive
            {
                var container = UiProgram.Value;
                // The dispenser must be initialised and must have read its canister info before a
                // job is sent, so a false result fails here rather than later as an unexplained
                // dispense failure.
                Assert.True(dispenser.Initialize(dispenser.GetConfiguration()) && dispenser.GetCanisterInfo());
                var screen = new DispenseScreen(container.Resolve<IViewModelControllerDependencies>(), container.Resolve<IDeliveryService>(), container.Resolve<ICanSizeService>());
                var dialogs = UiProgram.Dialogs;
                dialogs.Shown.Clear();

                // With the next-can question answered No, the job is expected to stop before any
                // can: nothing reaches BeforeDispensing and no @CNX command reaches the driver.
                dialogs.Answer = MessageBoxResult.No;
                await screen.Dispense(Job(2));
                Assert.Empty(screen.CansDispensed);
                Assert.DoesNotContain(driver.Commands, c => c.Contains("@CNX"));

                // Answered Yes, both cans of the two-can job pass BeforeDispensing as 0 and 1. The
                // second message shown is expected to carry "CansDone: 0/2", and the last one the
                // translated job-completed text.
                dialogs.Answer = MessageBoxResult.Yes;
                await screen.Dispense(Job(2));
                Assert.Equal(new[] { 0, 1 }, screen.CansDispensed);
                Assert.Contains("@CNX 1 10", driver.Commands.Last());
                Assert.Contains("CansDone: 0/2", dialogs.Shown[1]);
                Assert.Equal(container.Resolve<ILocalizationService>().Translate(Translations.DOSINGJOBCOMPLETED), dialogs.Shown.Last());
            }
        }

        [Fact]
        public async Task AFailedJobIsReportedWhenJobCompletionMessagesAreYes()
        {
            using (UiProgram.SeedSpectroAndDispenser("FirstCan", "Yes"))
            {
                var container = UiProgram.Value;
                var screen = new DispenseScreen(container.Resolve<IViewModelControllerDependencies>(), container.Resolve<IDeliveryService>(), container.Resolve<ICanSizeService>());
                UiProgram.Dialogs.Shown.Clear();

                // The driver took the job but could not complete it.
                await screen.Result(new UdcpResultWrapper<IUdcpDispenseJob>(new UdcpResult(Configuration.LoadFromString($"[General]\nResult={(int)JobResult.E_Unknown}"), null), Job(1)));

                Assert.Single(UiProgram.Dialogs.Shown);
            }
        }

        /// <summary>
        /// Builds a manual job in millilitres for a 1 l can with a single colorant RO (id 1, amount
        /// 10); only the number of cans varies between calls.
        /// </summary>
        private static ManualUdcpDispenseJob Job(int cans) => new ManualUdcpDispenseJob
        {
            ShotsizeUnit = ShotsizeUnit.milliliter, UnitConversionFactor = 0.001, ShotsizeAmount = 1, ProductName = "Wall", BasepaintName = "A",
            CansizeName = "1 l", CansizeContents = 1000, NrOfCans = cans,
            Colorants = new List<DispenseColorant> { new DispenseColorant(1, "RO", 10, false, 1, null, (JaltaVan.Mix2WinNext.Database.Brand.Entities.Shotsize)null, null) }
        };

        /// <summary>The least screen the abstract dispense view model makes: it keeps the cans it was told are next.</summary>
        private class DispenseScreen : CanDispenseViewModel
        {
            public DispenseScreen(IViewModelControllerDependencies dependencies, IDeliveryService deliveryService, ICanSizeService canService)
                : base(dependencies, deliveryService, canService)
            {
            }

            /// <summary>
            /// Filled by BeforeDispensing, so it lists, in order, each can index the base class
            /// announced before dispensing it.
            /// </summary>
            public List<int> CansDispensed { get; } = new List<int>();

            public Task Dispense(IUdcpDispenseJob job) => this.DispenseAsync(job);

            public Task Result(UdcpResultWrapper<IUdcpDispenseJob> message) => this.OnUdcpResult(message);

            /// <summary>
            /// Refill messages get no response, so a refill request cannot hold up the dispense.
            /// </summary>
            protected override Task RespondToRefillMessage(RefillCanisterMessage message) => Task.CompletedTask;

            protected override void BeforeDispensing(int currentCan) => this.CansDispensed.Add(currentCan);
        }
    }
}
