namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using Xunit;

    /// <summary>
    /// The program's container for the services' tests: the composition root (the databases on the SQL Server
    /// stand-in), with the dispenser driver, the online recipes and WMI left out; IoC over it as the program's start sets it.
    /// </summary>
    public sealed class ServicesFixture : IDisposable
    {
        /// <summary>
        /// Built once and shared by every class in the "Services" collection.
        /// </summary>
        public ServicesFixture()
        {
            Databases.PresentationCoreStandIn.Install();
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // These registrations come after the composition root's, so Autofac resolves them. The
            // null TypedParameter fills the constructor's IDispenserService.
            builder.RegisterType<JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync.OnlineSync>()
                .WithParameter(new TypedParameter(typeof(IDispenserService), null)); // the dispenser driver: not on these paths
            builder.RegisterType<RecipeService>().As<IRecipeService>()
                .WithParameter(new TypedParameter(typeof(JaltaVan.Mix2WinNext.Online.Contracts.Recipes.IRecipeProvider), null)); // online recipes: not on these paths
            // Single instances, so the navigation test holds the same view model the navigation
            // service resolves.
            builder.RegisterType<SystemInfoAndScheduleTests.ViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<SystemInfoAndScheduleTests.OtherViewModel>().AsSelf().SingleInstance();

            // WMI is host-bound: here it answers that there are no management objects (see NoManagementObjects).
            builder.RegisterType<NoManagementObjects>().As<IManagementObjectQueryHandler>();
            this.Container = builder.Build();
            // Code that resolves through IoC rather than the container gets this container.
            CompositionRoot.InitializeIoC(this.Container);
        }

        public IContainer Container { get; }

        public T Resolve<T>() => this.Container.Resolve<T>();

        /// <summary>Sets (adding where missing) main database settings rows of the given kind.</summary>
        public void SetSettings<TSetting>(Func<MainDbContext, System.Data.Entity.DbSet<TSetting>> set, params string[] namesAndValues)
            where TSetting : EFSettingBaseEx, new()
        {
            using (var context = this.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Pairs of name and value. An odd count throws on the missing value.
                for (var i = 0; i < namesAndValues.Length; i += 2)
                {
                    var name = namesAndValues[i];
                    var row = set(context).FirstOrDefault(s => s.OptionName == name);
                    if (row == null)
                    {
                        row = set(context).Add(new TSetting { OptionName = name, InputData = "Text", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                    }

                    // Set on both found and added rows; the context tracks them until the save
                    // below.
                    row.CurrentValue = namesAndValues[i + 1];
                }

                // One save for all pairs.
                context.SaveChanges();
            }
        }

        /// <summary>Adds a dispenser with its minimum dose where the main database has none (AcropolisService reads it).</summary>
        public void SeedDispenser()
        {
            using (var context = this.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Skipped when any dispenser exists; that dispenser's options are then left as
                // they are.
                if (!context.CfgDispensers.Any())
                {
                    context.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Dispenser" });
                    context.CfgDispenserOptions.Add(new CfgDispenserOption { DispenserId = 1, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "Text", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Disposes the container and the instances it owns.
        /// </summary>
        public void Dispose() => this.Container.Dispose();
    }

    /// <summary>
    /// Stands in for WMI (System.Management), which is Windows-bound: no management object answers a query.
    /// </summary>
    public class NoManagementObjects : IManagementObjectQueryHandler
    {
        /// <summary>
        /// Always an empty sequence, never null. Queries therefore find nothing; the printer status
        /// then reads "Unknown".
        /// </summary>
        public IEnumerable<IManagementObjectAccessor> ExecuteQuery(string query) => Enumerable.Empty<IManagementObjectAccessor>();
    }

    /// <summary>
    /// Test classes in this collection share one ServicesFixture and do not run in parallel with
    /// each other.
    /// </summary>
    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
