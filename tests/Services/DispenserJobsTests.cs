/*
 * Drives dispenser work through IDispenserService, IMorningCleanService,
 * IDispenseJobExportService, IQueueService and ITrainingMode, as CompositionRoot and
 * ServicesModule register them. The constructor reseeds the Main database with dispenser 1, its
 * options and two canisters (RO and YO). It then starts UdcpDriverStandIn on the folder named by
 * the UDCP.CommandPath app setting, with both canisters holding 500 of 1000. Only after that does
 * it initialize the dispenser service and read canister info; seeding must come first because
 * Initialize reads that configuration. Tests assert on the command texts the driver recorded, on
 * canister contents afterwards and on messages caught through IMessengerService. Dispose releases
 * the dispenser service, the driver and the container in that order.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.MorningClean;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using JaltaVan.Mix2WinNext.Services.Udcp;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using Mix2WinNext.Tests.UI;
    using Stubs.Udcp;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// The dispenser jobs through DispenserService and MorningCleanService, registered by ServicesModule,
    /// with the UDCP driver stand-in answering in the command folder of the setting UDCP.CommandPath and the Main
    /// database on the SQL Server stand-in.
    /// </summary>
    [Collection("Commands")]
    public class DispenserJobsTests : IDisposable
    {
        private readonly IContainer container;
        private readonly UdcpDriverStandIn driver;
        private readonly IDispenserService dispenser;

        public DispenserJobsTests()
        {
            Databases.PresentationCoreStandIn.Install();
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);

            builder.RegisterModule(new ServicesModule());
            // AnsweringDialogs is registered as IMessageBoxDialogService as one shared instance,
            // so any dialog the services raise during a test goes to it.
            builder.RegisterType<AnsweringDialogs>().As<IMessageBoxDialogService>().SingleInstance();

            this.container = builder.Build();
            CompositionRoot.InitializeIoC(this.container);

            this.SeedDispenser();
            // Directory.CreateDirectory does nothing when the folder already exists, so later runs
            // reuse it.
            var folder = System.Configuration.ConfigurationManager.AppSettings["UDCP.CommandPath"];
            Directory.CreateDirectory(folder);
            // Each Canister gets a number, a colorant name, 1000 and 500. The names match the
            // seeded CfgColorants RO and YO, and 500 is the contents the dispense test sees drop
            // to 490.
            this.driver = new UdcpDriverStandIn(folder, new[] { new UdcpDriverStandIn.Canister(1, "RO", 1000, 500), new UdcpDriverStandIn.Canister(2, "YO", 1000, 500) });
            this.dispenser = this.container.Resolve<IDispenserService>();
            Assert.True(this.dispenser.Initialize(this.dispenser.GetConfiguration()));
            // Canister info is read here, before any test reads dispenser.Canisters.
            Assert.True(this.dispenser.GetCanisterInfo());
        }

        /// <summary>
        /// Registers a handler for messages of type T, with this test object as recipient, and
        /// returns the list the handler appends to. It must be called before the action whose
        /// messages are wanted. The list is typed object, hence the Cast in the asserts.
        /// </summary>
        private List<object> Received<T>()
        {
            var received = new List<object>();
            this.container.Resolve<IMessengerService>().Register<T>(this, m => received.Add(m));
            return received;
        }

        public void Dispose()
        {
            this.dispenser.Dispose();
            this.driver.Dispose();
            this.container.Dispose();
        }

        /// <summary>
        /// Clears the canister, option, maintenance, dispenser and colorant tables and reinserts a
        /// fixed set, so each test starts from the same configuration whatever an earlier one left.
        /// </summary>
        private void SeedDispenser()
        {
            using (var c = this.container.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                c.CfgCanisterColorants.RemoveRange(c.CfgCanisterColorants);
                c.CfgDispenserOptions.RemoveRange(c.CfgDispenserOptions);
                c.CfgDispenserMCs.RemoveRange(c.CfgDispenserMCs);
                c.CfgDispensers.RemoveRange(c.CfgDispensers);
                c.CfgColorants.RemoveRange(c.CfgColorants);
                c.SaveChanges();

                CfgDispenserOption Option(string name, string value) => new CfgDispenserOption { DispenserId = 1, OptionName = name, CurrentValue = value, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true };
                c.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Stand-in" });
                // Maintenance is enabled with interval 12, dose 5, type SmartPurge, cancel allowed
                // and one retry. The minimum dose of 0.5 is what refuses a 0.2 shot job.
                c.CfgDispenserOptions.AddRange(new[]
                {
                    Option(Settings.DISPENSEROPTIONMINDOSEAMOUNT, "0.5"), Option(Settings.DISPENSEROPTIONDOSEBYCOLORANTNAME, "false"),
                    Option(Settings.DISPENSEROPTIONENABLEANTICOLORANTCOUNTERFIT, "false"), Option(Settings.DISPENSEROPTIONMCENABLED, "true"),
                    Option(Settings.DISPENSEROPTIONMCSLOW, "false"), Option(Settings.DISPENSEROPTIONMCINTERVAL, "12"),
                    Option(Settings.DISPENSEROPTIONMCDOSEAMOUNT, "5"), Option(Settings.DISPENSEROPTIONMCTYPE, "SmartPurge"),
                    Option(Settings.DISPENSEROPTIONMCALLOWCANCEL, "true"), Option(Settings.DISPENSEROPTIONMCRETRIES, "1")
                });
                c.CfgColorants.Add(new CfgColorant { ColorantId = 1, ColorantName = "RO", Rgb = "C04030" });
                c.CfgColorants.Add(new CfgColorant { ColorantId = 2, ColorantName = "YO", Rgb = "E0C040" });
                // Canister 1 last dispensed two days ago and canister 2 just now, with the last
                // maintenance a day ago. The morning clean test relies on this to see a clean that
                // is needed and purges only canister 1.
                c.CfgCanisterColorants.Add(new CfgCanisterColorant { DispenserId = 1, CanisterId = 1, ColorantId = 1, MaxCanisterVolume = 1000, LastDispense = DateTime.UtcNow.AddDays(-2) });
                c.CfgCanisterColorants.Add(new CfgCanisterColorant { DispenserId = 1, CanisterId = 2, ColorantId = 2, MaxCanisterVolume = 1000, LastDispense = DateTime.UtcNow });
                c.CfgDispenserMCs.Add(new CfgDispenserMC { DispenserId = 1, LastMCDate = DateTime.UtcNow.AddDays(-1), LastMCokay = true });
                // Added only when missing, so an existing value is kept; the removals above do not
                // touch general settings.
                if (!c.CfgGeneralSettings.Any(s => s.OptionName == Settings.GENERALCLEANBEFOREDISPENSE))
                {
                    c.CfgGeneralSettings.Add(new CfgGeneralSetting { OptionName = Settings.GENERALCLEANBEFOREDISPENSE, CurrentValue = "false", InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                }

                c.SaveChanges();
            }
        }

        private static ManualUdcpDispenseJob Job(params DispenseColorant[] colorants) => new ManualUdcpDispenseJob
        {
            ShotsizeUnit = ShotsizeUnit.milliliter, UnitConversionFactor = 0.001, ShotsizeAmount = 1, ProductName = "Wall", BasepaintName = "A",
            CansizeName = "1 l", CansizeContents = 1000, NrOfCans = 1, Colorants = colorants.ToList()
        };

        /// <summary>
        /// ID 1 is named RO and any other ID YO. The cast picks the constructor overload taking a
        /// Shotsize, passed as null.
        /// </summary>
        private static DispenseColorant Colorant(int id, double shots, bool doNotDispense = false) =>
            new DispenseColorant(id, id == 1 ? "RO" : "YO", shots, doNotDispense, 1, null, (JaltaVan.Mix2WinNext.Database.Brand.Entities.Shotsize)null, null);

        [Fact]
        public async Task Dispense_SendsTheRunCommandAndReadsTheResult_KeepingMinimumDoseAndDoNotDispense()
        {
            var results = this.Received<UdcpResultWrapper<IUdcpDispenseJob>>();
            var refills = this.Received<RefillCanisterMessage>();
            // 0.2 shots is below the 0.5 minimum dose, so the job is refused and no @CNX line
            // reaches the driver.
            Assert.False(await this.dispenser.DispenseAsync(Job(Colorant(1, 0.2))));
            Assert.Empty(this.driver.Commands.Where(c => c.Contains("@CNX")));

            // Yellow is marked doNotDispense, so the command lists only @CNX 1 10 and canister 2
            // keeps its 500.
            var job = Job(Colorant(1, 10), Colorant(2, 20, doNotDispense: true));
            Assert.True(await this.dispenser.DispenseAsync(job));

            var command = this.driver.Commands.Last().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(new[] { "@RUN", "@WGH 0", "@UNT 1 1", "@LQT 1", "@PRD \"Wall\"", "@BAS \"A\"", "@CAN \"1 l\" 1000 0", "@CNX 1 10", "@PNC 0", "@END" }, command);
            Assert.Equal(1, job.ActuallyDispensedCans);
            // 10 shots leave canister 1 at 500 - 10 = 490.
            Assert.Equal(490, this.dispenser.Canisters.Single(c => c.CanisterNumber == 1).Contents);
            Assert.Equal(500, this.dispenser.Canisters.Single(c => c.CanisterNumber == 2).Contents);
            // Exactly one dispense result message arrived, with result code 0.
            Assert.Equal(0, results.Cast<UdcpResultWrapper<IUdcpDispenseJob>>().Single().UdcpResult.ResultCode);

            // A job that would take a canister below its minimum level is refused before the driver sees it.
            var commands = this.driver.Commands.Count;
            // Canister 2 holds 500, so 450 would leave 50. The unchanged command count shows the
            // driver never got the job.
            Assert.False(await this.dispenser.DispenseAsync(Job(Colorant(2, 450))));
            Assert.Equal(commands, this.driver.Commands.Count);
            Assert.Equal("YO", refills.Cast<RefillCanisterMessage>().Single().Canisters.Single().ColorantName);
        }

        [Fact]
        public async Task Dispense_OfAColorantThatNoCanisterHolds_IsRefusedBeforeTheDriverSeesIt()
        {
            var commands = this.driver.Commands.Count;
            // ID 3 is in no canister, so DispenseAsync throws ArgumentException and the driver's
            // command count stays the same.
            await Assert.ThrowsAsync<ArgumentException>(() => this.dispenser.DispenseAsync(Job(Colorant(3, 10))));
            Assert.Equal(commands, this.driver.Commands.Count);
        }

        [Fact]
        public async Task PurgeCleanStirResetAndCanisterInfo_GoThroughTheDriver()
        {
            Assert.True(await this.dispenser.PurgeAsync(new List<int> { 2 }));
            Assert.True(await this.dispenser.CleanAsync(1));
            Assert.True(this.dispenser.Stir(new List<int> { 1, 2 }));
            Assert.True(this.dispenser.StirCol("RO"));
            Assert.True(this.dispenser.Reset(true));
            Assert.True(this.dispenser.DispenserInfo());

            // Skip(1) passes over the command recorded during construction. Index 1 of each
            // command's lines is the instruction that follows its first line.
            Assert.Equal(new[] { "PURGE 2", "CLEANCOL 1", "STIR 1 2", "STIRCOL \"RO\"", "RESET 1", "VERSION" },
                this.driver.Commands.Skip(1).Select(c => c.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[1]));
            Assert.Equal("UDCP driver stand-in 1.0", this.dispenser.DispenserDriverVersionInfo);
            // Only canister 2 dropped, from 500 to 499, after PURGE 2; CLEANCOL 1 left canister 1
            // at 500.
            Assert.Equal(new[] { 500, 499 }, this.dispenser.Canisters.Select(c => c.Contents));
            Assert.Equal(new[] { "RO", "YO" }, this.dispenser.Canisters.Select(c => c.ColorantName));
            Assert.Empty(this.dispenser.CanistersBelowWarningLevel);
            Assert.False(this.dispenser.CanisterMismatch);
        }

        [Fact]
        public async Task MorningClean_NeededOnlyAfterTheInterval_AndPurgesTheIdleCanisters()
        {
            var morningClean = this.container.Resolve<IMorningCleanService>();
            // With the last maintenance a day ago and canister 1 idle for two days, a clean is
            // needed, and the last command of MorningCleanAsync ends by purging canister 1 only.
            Assert.True(await morningClean.MorningCleanNeededAsync());
            Assert.True(await morningClean.MorningCleanAsync());
            Assert.EndsWith("PURGE 1" + Environment.NewLine + "@END", this.driver.Commands.Last());

            using (var c = this.container.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Marking every canister as dispensed now makes the next check report that no
                // clean is needed.
                c.CfgCanisterColorants.ToList().ForEach(cc => cc.LastDispense = DateTime.UtcNow);
                c.SaveChanges();
            }

            Assert.False(await morningClean.MorningCleanNeededAsync());
        }

        [Fact]
        public async Task FlinkAndNovaFlowExports_WriteTheDispenseJobFiles()
        {
            // A fresh folder per run, so GetFiles finds only this run's NOVAFLOW file.
            var folder = Path.Combine(Path.GetTempPath(), "flink" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (var c = this.container.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Any existing export path row is removed first, so only this folder is
                // configured.
                c.CfgGeneralSettings.RemoveRange(c.CfgGeneralSettings.Where(s => s.OptionName == Settings.GENERALDISPENSEJOBEXPORTPATH));
                c.CfgGeneralSettings.Add(new CfgGeneralSetting { OptionName = Settings.GENERALDISPENSEJOBEXPORTPATH, CurrentValue = folder, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                c.SaveChanges();
            }

            var litre = new Brand.Unit { IsVolume = true, ConversionFactor = 1, ShortName = "l" };
            var job = new HistoryUdcpDispenseJob
            {
                Product = new Brand.Product { Name = "Wall", TintingSystem = new Brand.TintingSystem { Shotsize = new Brand.Shotsize { Amount = 1, Unit = new Brand.Unit { IsVolume = true, ConversionFactor = 0.001 } } } },
                ProductBasepaint = new Brand.ProductBasepaint { Name = "A" }, Cansize = new Brand.Cansize { Contents = 1, Unit = litre },
                ColorName = "Sunset", NrOfCans = 1, Colorants = new List<DispenseColorant> { Colorant(1, 10), Colorant(2, 3, doNotDispense: true) }
            };

            var export = this.container.Resolve<IDispenseJobExportService>();
            await export.CreateFlinkDispenseCommandAsync(job);

            // The doNotDispense yellow is absent from the FLINK.dat lines, and the 1 l can appears
            // as 1000.
            Assert.Equal(
                new[] { "@RUN", "@WGH 0", "@UNT 1 1", "@LQT 1", "@PRD \"Akzo\" \"Wall\"", "@BAS \"A\"", "@CAN \"1 L\" 1000 0", "@CNT \"RO\" 10", "@PNC 0", "@CLR \"Sunset\"", "@FRM 1000", "@END" },
                File.ReadAllText(Path.Combine(folder, "FLINK.dat")).Split(new[] { Environment.NewLine }, StringSplitOptions.None));

            // NovaFlow: the delivery is already registered; 10 ml of colorant at density 1 is 0.01 kg.
            job.DeliveryId = 42;
            job.Colorants = new List<DispenseColorant> { new DispenseColorant(1, "RO", 10, false, 1, job.Cansize, job.Product.TintingSystem.Shotsize, null) };
            await export.CreateNovaFlowDispenseCommandAsync(job, skipCreateDelivery: true);
            var novaFlow = File.ReadAllLines(Directory.GetFiles(folder, "NOVAFLOW*.csv").Single());
            // The header line carries DeliveryId 42 and, like the colorant line, a weight of 0.01
            // kg.
            Assert.StartsWith("\"H\",\"COR1_H00\",\"Sunset\",\"N.A.\",10,\"N.A.\",\"42\",40,\"OrderNr:42 Wall\",1,2,\"COR1_H01\",\"0.010000000000000\",\"kg\"", novaFlow[0]);
            Assert.Equal("\"C\",\"COR1_D00\",\"\",21,\"RO\",\"Colorant RO\",\"#0000FF\",\"\",\"\",\"\",\"0.010000000000000\"", novaFlow[1]);
        }

        [Fact]
        public void QueuedJobs_ArePersistedAndResumedByANewQueue()
        {
            var queue = this.container.Resolve<IQueueService>();
            // A two-can job with one colorant at 10 shots is enqueued and persisted.
            var job = new ManualUdcpDispenseJob { Identifier = Guid.NewGuid(), ProductName = "Wall", NrOfCans = 2, Colorants = new List<DispenseColorant> { Colorant(1, 10) } };
            queue.Enqueue(job);
            queue.Persist();

            // A new QueueService is built from the container's query and command handlers. Finding
            // the job in its Queue shows the job survived persistence with its can count and
            // shots.
            var resumed = new QueueService(
                this.container.Resolve<JaltaVan.Mix2WinNext.Queries.Contracts.IQueryHandler<IEnumerable<IUdcpDispenseJob>>>(),
                this.container.Resolve<JaltaVan.Mix2WinNext.Commands.Contracts.ICommandHandler<JaltaVan.Mix2WinNext.Commands.Contracts.Commands.PersistQueueJobCommand>>());
            var back = Assert.IsType<ManualUdcpDispenseJob>(resumed.Queue.Single(j => j.Identifier == job.Identifier));
            Assert.Equal(2, back.NrOfCans);
            Assert.Equal(10, back.Colorants.Single().Shots);
            // Dequeuing and persisting again leaves the stored queue as it was before the test.
            queue.Dequeue(job);
            queue.Persist();
        }

        [Fact]
        public void TrainingMode_ActivatedTwice_StaysOnUntilItIsDeactivated()
        {
            var training = this.container.Resolve<ITrainingMode>();
            try
            {
                // The first Activate returns true; a second one while active returns false and
                // leaves training mode on.
                Assert.True(training.Activate());
                Assert.False(training.Activate());
                Assert.True(training.Active);
                training.Deactivate();
                Assert.False(training.Active);
            }
            finally
            {
                // AppSettings.TrainingMode is reset even when an assertion fails, so later tests
                // do not run in training mode.
                AppSettings.TrainingMode = false;
            }
        }
    }
}
