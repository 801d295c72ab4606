using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Text.RegularExpressions;
using JaltaVan.Mix2WinNext;
using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Entities.Main;
using Xunit;

namespace Mix2WinNext.Tests.Databases
{
    public class DbModelTests
    {
        // A context type of its own each: EF caches a model per context type, and the SQL Server model built here must not
        // serve the program's contexts, which run on the SQL Server stand-in in the other tests.
        public class MainContext : MainDbContext { }

        public class UserContext : UserDbContext { }

        public class LogsContext : LogsDbContext { }

        /// <summary>The brand context has no parameterless constructor: open it on a brand database name, as its factory does.</summary>
        public class BrandContext : BrandDbContext
        {
            /// <summary>
            /// The connection string is only needed to construct the context. The model is built
            /// from the provider info, not from a server.
            /// </summary>
            public BrandContext() : base("Data Source=(local);Initial Catalog=SomeBrand")
            {
            }
        }

        /// <summary>The metadata of a context's model, built as the program configures it, for SQL Server 2008 (no server needed).</summary>
        private static MetadataWorkspace Model(Type contextType)
        {
            PresentationCoreStandIn.Install();

            // EF takes the run's configuration (the SQL Server stand-in) when a context is first used: let a plain
            // context be the first, so that the SQL Server model built below does not become every later context's.
            using (var first = new LogsDbContext())
            {
                // Reading ObjectContext forces the context to initialize with the run's
                // configuration.
                _ = ((IObjectContextAdapter)first).ObjectContext;
            }

            // Disposed: EF keeps the configuration it pushed for this context until then, and later contexts would open SQL Server.
            using (var context = new DbContextInfo(contextType, new DbProviderInfo("System.Data.SqlClient", "2008")).CreateInstance())
            {
                return ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
            }
        }

        /// <summary>
        /// Single throws when the name is missing or appears twice in that space.
        /// </summary>
        private static EntityType Entity(MetadataWorkspace model, DataSpace space, string name) =>
            model.GetItems<EntityType>(space).Single(t => t.Name == name);

        private static string[] Keys(MetadataWorkspace model, string name) =>
            Entity(model, DataSpace.CSpace, name).KeyMembers.Select(k => k.Name).ToArray();

        private static string[] Entities(Type contextType) =>
            Model(contextType).GetItems<EntityType>(DataSpace.CSpace).Select(t => t.Name).ToArray();

        [Theory]
        [InlineData(typeof(MainContext))]
        [InlineData(typeof(UserContext))]
        [InlineData(typeof(LogsContext))]
        [InlineData(typeof(BrandContext))]
        public void ContextModelBuildsAndMapsForSqlServer(Type contextType)
        {
            var model = Model(contextType);
            var errors = new List<EdmSchemaError>();
            ((StorageMappingItemCollection)model.GetItemCollection(DataSpace.CSSpace)).GenerateViews(errors);
            Assert.Empty(errors.Select(e => e.Message));

            // No foreign key column made up by convention (Navigation_KeyId): every relationship uses the configured columns.
            var columns = model.GetItems<EntityType>(DataSpace.SSpace).SelectMany(t => t.Properties.Select(p => t.Name + "." + p.Name));
            // "Delivery.Customer_CustomerId" would match, while "Delivery.CustomerId" does not.
            Assert.DoesNotContain(columns, c => Regex.IsMatch(c, @"\.[A-Za-z]+_[A-Za-z]+Id$"));
        }

        [Fact]
        public void EachContextHoldsOnlyItsOwnEntities()
        {
            var main = Entities(typeof(MainContext));
            var user = Entities(typeof(UserContext));
            var brand = Entities(typeof(BrandContext));

            // The logs context holds exactly one entity.
            Assert.Equal(new[] { "Log" }, Entities(typeof(LogsContext)));
            Assert.Contains("CfgBrand", main);
            Assert.DoesNotContain("Delivery", main);
            Assert.DoesNotContain("Recipe", main);
            // Every brand entity also exists in the user model.
            Assert.Empty(brand.Except(user));
            Assert.Contains("Delivery", user);
            Assert.DoesNotContain("Delivery", brand);
            Assert.DoesNotContain("CfgBrand", user);
        }

        [Fact]
        public void KeysAndGeneratedValuesFollowTheConfigurations()
        {
            var main = Model(typeof(MainContext));
            foreach (var setting in new[] { "CfgGeneralSetting", "CfgLayoutSetting", "CfgMusicSetting", "CfgPriceSetting", "CfgPrinterSetting", "CfgAcropolis", "CfgColor" })
            {
                Assert.Equal(new[] { "OptionName" }, Keys(main, setting));
            }

            Assert.Equal(new[] { "Name" }, Keys(main, "CfgSchedule"));
            Assert.Equal(new[] { "BrandId", "ProductId", "BasepaintId", "CansizeId" }, Keys(main, "BasepaintsMargin"));
            // ReflectanceId is not an identity, so the caller supplies its value.
            Assert.Equal(StoreGeneratedPattern.None, Entity(main, DataSpace.SSpace, "Reflectance").Properties["ReflectanceId"].StoreGeneratedPattern);

            var user = Model(typeof(UserContext));
            Assert.Equal(new[] { "DeliveryId", "ColorantId" }, Keys(user, "DeliveredColorant"));
            var deliveredColorant = Entity(user, DataSpace.SSpace, "DeliveredColorant");
            // ColorantId is part of the key and comes from the colorant, not from the store.
            Assert.Equal(StoreGeneratedPattern.None, deliveredColorant.Properties["ColorantId"].StoreGeneratedPattern);
            // These properties are not mapped to columns of the table.
            Assert.DoesNotContain(deliveredColorant.Properties, p => p.Name == "Shots" || p.Name == "Name" || p.Name == "Density");
            Assert.Equal(StoreGeneratedPattern.Identity, Entity(user, DataSpace.SSpace, "Recoverable").Properties["Id"].StoreGeneratedPattern);
        }

        [Fact]
        public void SettingRowsReadYesNoAndFallBackToTheDefault()
        {
            var settings = new EFSettingBaseEx[]
            {
                new CfgColor { OptionName = "Use Alternative Name", CurrentValue = "No" },
                new CfgColor { OptionName = "Max Colorants", CurrentValue = "5" },
                new CfgColor { OptionName = "Margin", CurrentValue = "1.5" },
            };

            // The name lookup ignores case, and "No" reads as false.
            Assert.False(settings.GetSettingAsBoolean("use alternative name"));
            // A missing setting gives the default, which is true here.
            Assert.True(settings.GetSettingAsBoolean("Missing"));
            Assert.True(new CfgColor { CurrentValue = "Yes" }.AsBool());
            // "5" is neither yes nor no, so the given default true is returned.
            Assert.True(settings[1].AsBool(true));
            Assert.Equal(5, settings[1].AsInt());
            Assert.Equal(1.5, settings[2].AsDouble());
            // "1.5" is not an integer, so the default 7 is returned.
            Assert.Equal(7, settings[2].AsInt(7));
        }
    }
}
