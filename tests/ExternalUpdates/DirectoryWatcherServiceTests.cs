/*
 * Checks the two-stage start of the directory watchers through a fresh Autofac container built by
 * the program's composition root. The test first seeds the main database rows that two watchers
 * need while starting, so that the start does not fail on missing settings. Initialize with no
 * argument must start a direct watcher and leave a delayed one idle, and Initialize(true) must
 * then start the delayed one. Whether a watcher is running is read through reflection from its
 * private FileSystemWatcher.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.ExternalUpdates;
    using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts;
    using JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Mix2WinNext.Tests.UI;
    using Xunit;

    /// <summary>
    /// The start-up of the directory watchers, as the program's start runs it: the direct ones first, the delayed
    /// ones once start-up is done.
    /// </summary>
    public class DirectoryWatcherServiceTests
    {
        /// <summary>
        /// A watcher counts as running only when its private "_watcher" field holds a
        /// FileSystemWatcher with EnableRaisingEvents set. A null field counts as not running.
        /// </summary>
        private static bool Watching(DirectoryWatcher watcher) =>
            (typeof(DirectoryWatcher).GetField("_watcher", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(watcher) as FileSystemWatcher)?.EnableRaisingEvents == true;

        [Fact]
        public void InitializeStartsTheDirectWatchers_AndTheDelayedOnesAfterStartUp()
        {
            _ = UiProgram.Value; // IoC on a container that outlives this test
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // The message-box dialog service is taken from UiProgram, so the watchers resolve the
            // same dialogs the program uses.
            builder.RegisterInstance(UiProgram.Dialogs).As<IMessageBoxDialogService>();
            using (var container = builder.Build())
            {
                using (var context = container.Resolve<IContextFactory<MainDbContext>>().Create())
                {
                    // The NovaFlow response watcher reads its folder from the general settings.
                    if (!context.CfgGeneralSettings.Any(s => s.OptionName == Settings.GENERALDISPENSEJOBEXPORTPATH))
                    {
                        // An empty export path is enough for this watcher to start.
                        context.CfgGeneralSettings.Add(new CfgGeneralSetting { OptionName = Settings.GENERALDISPENSEJOBEXPORTPATH, CurrentValue = string.Empty, InputData = string.Empty, InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                        context.SaveChanges();
                    }

                    // The Acropolis service behind the response watchers reads the dispenser's minimum dose.
                    if (!context.CfgDispensers.Any())
                    {
                        context.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Dispenser" });
                        context.CfgDispenserOptions.Add(new CfgDispenserOption { DispenserId = 1, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "Text", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                        context.SaveChanges();
                    }
                }

                // The assertions expect the container to return the same watcher instances that
                // the service starts.
                var service = container.Resolve<IDirectoryWatcherService>();
                service.Initialize();
                Assert.True(Watching(container.Resolve<priFileWatcher>()));
                Assert.False(Watching(container.Resolve<SubstrateFileWatcher>()));

                // Passing true runs the delayed stage, which must now start the substrate watcher.
                service.Initialize(true);
                Assert.True(Watching(container.Resolve<SubstrateFileWatcher>()));
            }
        }
    }
}
