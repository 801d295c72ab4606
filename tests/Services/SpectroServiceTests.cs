/*
 * Builds the program's Autofac container and replaces the spectro configuration rows with one
 * simulated device. It then drives the resolved ISpectroService through Init, Calibrate and
 * Measure, and checks the averaged result. Calibrate and Measure report through callbacks, so each
 * is bridged to a TaskCompletionSource and awaited with the 30-second WithTimeout guard at the end
 * of the file. The database context and every assertion run inside the container's using block, so
 * the services used share its lifetime.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
    using Mix2WinNext.Tests.UI;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using Xunit;

    /// <summary>
    /// The spectro job through SpectroService as SpectrosModule registers it, on the simulated 45/0 spectro the
    /// configured model names.
    /// </summary>
    [Collection("Commands")]
    public class SpectroServiceTests
    {
        /// <summary>
        /// Runs before each test method, since xUnit creates a new instance of the class for every
        /// test.
        /// </summary>
        public SpectroServiceTests() => Databases.PresentationCoreStandIn.Install();

        [Fact]
        public async Task Spectro_InitsFromTheConfiguredModel_CalibratesAndAveragesMeasurements()
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            builder.RegisterModule(new ServicesModule());
            // Registered after the program's modules, so this registration wins over any earlier
            // IMessageBoxDialogService registration; Autofac resolves the last one registered.
            builder.RegisterType<AnsweringDialogs>().As<IMessageBoxDialogService>().SingleInstance();
            using (var container = builder.Build())
            {
                // Called after Build because it takes the built container.
                CompositionRoot.InitializeIoC(container);
                using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
                {
                    // Options go before their spectro rows, and both deletions are saved before
                    // the new rows are added, so SpectroId 1 cannot collide with an existing key.
                    c.CfgSpectroOptions.RemoveRange(c.CfgSpectroOptions);
                    c.CfgSpectroes.RemoveRange(c.CfgSpectroes);
                    c.SaveChanges();
                    // Local helper that fills every column an option row needs; only the option
                    // name and value differ among the three options added below.
                    CfgSpectroOption Option(string name, string value) => new CfgSpectroOption { SpectroId = 1, OptionName = name, CurrentValue = value, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true };
                    c.CfgSpectroes.Add(new CfgSpectro { SpectroId = 1, SpectroName = "Simulated450Device" });
                    c.CfgSpectroOptions.AddRange(new[] { Option(Settings.SPECTROOPTIONSPECTROMODEL, "Simulated450Device"), Option(Settings.SPECTROOPTIONSERIALPORT, "1"), Option(Settings.SPECTROOPTIONSERIALNUMBER, "1") });
                    c.SaveChanges();
                }

                var spectro = container.Resolve<ISpectroService>();
                // Init must follow the SaveChanges above so that it sees the new configuration;
                // the test expects a connected device from these three options alone.
                spectro.Init();
                Assert.True(spectro.IsConnected());

                var calibrated = new TaskCompletionSource<bool>();
                // The method group SetResult serves as the callback, so the awaited value is
                // exactly the bool the service reports.
                spectro.Calibrate(calibrated.SetResult);
                Assert.True(await calibrated.Task.WithTimeout());
                await Task.Delay(500); // the service is free again just after it reports the calibration, as a user's next click finds it


                var measured = new TaskCompletionSource<SpectroMeasuredColor>();
                var single = new List<SpectroMeasuredColor>();
                // The third argument receives the readings so far and returns whether to go on:
                // true at counts 1 and 2, false at 3, so three single readings end up in single.
                // The result callback turns a failed measurement into null.
                await spectro.Measure(GlossLevel.Auto, (ok, color) => measured.SetResult(ok ? color : null), colors => { single = colors.ToList(); return colors.Count < 3; });
                var average = await measured.Task.WithTimeout();

                Assert.Equal(3, single.Count);
                // The average is expected to match the first single reading, as it would with
                // three identical readings.
                Assert.Equal(single[0].Reflections.Reflection, average.Reflections.Reflection);
                // Same checks reference identity: the service keeps the very object it handed to
                // the result callback.
                Assert.Same(average, spectro.GetLastMeasurement());
            }
        }
    }

    internal static class TaskTimeout
    {
        /// <summary>
        /// Races the task against a 30-second delay. If the delay wins, Assert.Same fails the test
        /// instead of letting it hang. Otherwise the completed task is awaited to return its value
        /// or rethrow its exception.
        /// </summary>
        public static async Task<T> WithTimeout<T>(this Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(30))));
            return await task;
        }
    }
}
