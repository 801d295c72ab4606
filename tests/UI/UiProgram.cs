/*
 * Holds one lazily built container for the whole test run, made by the composition root with
 * AnsweringDialogs registered as the message-box service. It also seeds the spectro and dispenser
 * configuration that many UI tests start from. Every read of Value re-points the static IoC at
 * this container, so a test that built its own container restores the shared one just by reading
 * Value. SeedSpectroAndDispenser rewrites the Main database's spectro, dispenser, colorant and two
 * general-setting rows, then starts UdcpDriverStandIn in the configured command folder; the caller
 * owns and disposes the driver.
 */
namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Stubs.Udcp;

    /// <summary>
    /// The program's container as the composition root builds it, with <see cref="AnsweringDialogs"/> in place of the
    /// WPF dialog service that the program's App adds; IoC is pointed at it by each test class (IoC is static).
    /// </summary>
    internal static class UiProgram
    {
        private static readonly Lazy<IContainer> Container = new Lazy<IContainer>(() =>
        {
            // Runs once, inside the lazy factory, before the container is built.
            Databases.PresentationCoreStandIn.Install();
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // Registered after CompositionRoot.Register; in Autofac the last registration of a
            // service wins by default, so resolving IMessageBoxDialogService yields Dialogs.
            builder.RegisterInstance(Dialogs).As<IMessageBoxDialogService>();
            return builder.Build();
        });

        /// <summary>
        /// One instance shared by all tests, so its Answer and Shown carry over between tests; that
        /// is why tests set Answer and clear Shown before use.
        /// </summary>
        public static AnsweringDialogs Dialogs { get; } = new AnsweringDialogs();

        public static IContainer Value
        {
            get
            {
                // Called on every read, not only the first, because other tests may have pointed
                // IoC at their own containers.
                CompositionRoot.InitializeIoC(Container.Value);
                return Container.Value;
            }
        }

        /// <summary>
        /// Configures a simulated spectro and a two-canister dispenser (Main database) with the options given, and starts
        /// the UDCP driver stand-in in the command folder of the setting UDCP.CommandPath.
        /// </summary>
        public static UdcpDriverStandIn SeedSpectroAndDispenser(string nextCanMessage, string jobCompletionMessages)
        {
            using (var c = Value.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Everything left from earlier seeding in these tables is deleted and saved before
                // the fixed ids are used again below.
                c.CfgSpectroOptions.RemoveRange(c.CfgSpectroOptions);
                c.CfgSpectroes.RemoveRange(c.CfgSpectroes);
                c.CfgCanisterColorants.RemoveRange(c.CfgCanisterColorants);
                c.CfgDispenserOptions.RemoveRange(c.CfgDispenserOptions);
                c.CfgDispensers.RemoveRange(c.CfgDispensers);
                c.CfgColorants.RemoveRange(c.CfgColorants);
                // Only these two general settings are replaced; all other general settings stay as
                // they are.
                c.CfgGeneralSettings.RemoveRange(c.CfgGeneralSettings.Where(s => s.OptionName == Settings.GENERALJOBCOMPLETIONMESSAGES || s.OptionName == Settings.GENERALCLEANBEFOREDISPENSE));
                c.SaveChanges();

                T Option<T>(T option, string name, string value) where T : EFSettingBaseEx
                {
                    option.OptionName = name;
                    option.CurrentValue = value;
                    option.InputData = option.InputType = option.DataType = string.Empty;
                    option.Valid = true;
                    return option;
                }

                c.CfgSpectroes.Add(new CfgSpectro { SpectroId = 1, SpectroName = "Simulated450Device" });
                c.CfgSpectroOptions.Add(Option(new CfgSpectroOption { SpectroId = 1 }, Settings.SPECTROOPTIONSPECTROMODEL, "Simulated450Device"));
                c.CfgSpectroOptions.Add(Option(new CfgSpectroOption { SpectroId = 1 }, Settings.SPECTROOPTIONSERIALPORT, "1"));
                c.CfgSpectroOptions.Add(Option(new CfgSpectroOption { SpectroId = 1 }, Settings.SPECTROOPTIONSERIALNUMBER, "1"));
                c.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Stand-in" });
                // nextCanMessage is the only dispenser option that varies; anti-counterfeit
                // checking is off and the minimum dose is 0.1.
                foreach (var (name, value) in new[] { (Settings.DISPENSEROPTIONNEXTCANMSG, nextCanMessage), (Settings.DISPENSEROPTIONMINDOSEAMOUNT, "0.1"), (Settings.DISPENSEROPTIONDOSEBYCOLORANTNAME, "false"), (Settings.DISPENSEROPTIONENABLEANTICOLORANTCOUNTERFIT, "false") })
                {
                    c.CfgDispenserOptions.Add(Option(new CfgDispenserOption { DispenserId = 1 }, name, value));
                }

                c.CfgGeneralSettings.Add(Option(new CfgGeneralSetting(), Settings.GENERALJOBCOMPLETIONMESSAGES, jobCompletionMessages));
                c.CfgGeneralSettings.Add(Option(new CfgGeneralSetting(), Settings.GENERALCLEANBEFOREDISPENSE, "false"));
                // Two colorants, RO and YO, go in canisters 1 and 2 with a maximum volume of 1000
                // each, matching the two canisters given to the driver below.
                foreach (var (id, name) in new[] { (1, "RO"), (2, "YO") })
                {
                    c.CfgColorants.Add(new CfgColorant { ColorantId = id, ColorantName = name, Rgb = "C04030" });
                    c.CfgCanisterColorants.Add(new CfgCanisterColorant { DispenserId = 1, CanisterId = id, ColorantId = id, MaxCanisterVolume = 1000, LastDispense = DateTime.UtcNow });
                }

                c.SaveChanges();
            }

            var folder = ConfigurationManager.AppSettings["UDCP.CommandPath"];
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(folder);
            // The caller disposes the returned driver; tests that need only the database rows
            // dispose it at once.
            return new UdcpDriverStandIn(folder, new[] { new UdcpDriverStandIn.Canister(1, "RO", 1000, 500), new UdcpDriverStandIn.Canister(2, "YO", 1000, 500) });
        }
    }
}
