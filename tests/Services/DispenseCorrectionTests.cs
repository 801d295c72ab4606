/*
 * Builds a container with ServicesModule and seeds a fresh brand database with one product, a base
 * paint of density 1 with MaxColorantPercentage 10, a 1 ml shotsize and a one-litre can. A local
 * helper rewrites the maximum number of colorants and a 0.5 minimum dose for dispenser 1 in the
 * main database. The job's recipe is 10 shots of colorant 1 and 4 of colorant 2. Each correction
 * call passes what was dispensed and expects the remainder, an empty recipe or a failure.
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
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// The correction recipe of a dispense through DispenseCorrectionService as ServicesModule registers it: what is
    /// still to dispense after what was dispensed, checked against the product's constraints in the brand database.
    /// </summary>
    [Collection("Commands")]
    public class DispenseCorrectionTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before each of them.
        /// </summary>
        public DispenseCorrectionTests() => Databases.PresentationCoreStandIn.Install();

        [Fact]
        public async Task CorrectionRecipe_IsTheRestAboveTheMinimumDose_WithinTheConstraints()
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            builder.RegisterModule(new ServicesModule());
            using (var container = builder.Build())
            {
                CompositionRoot.InitializeIoC(container);
                // Removes earlier rows of both options before adding new ones, so each call leaves
                // one value of each. Dispenser 1 is created only if absent.
                void MaxColorants(string value)
                {
                    using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
                    {
                        if (!c.CfgDispensers.Any(d => d.DispenserId == 1))
                        {
                            c.CfgDispensers.Add(new CfgDispenser { DispenserId = 1, DispenserName = "Stand-in" });
                        }

                        c.CfgColors.RemoveRange(c.CfgColors.Where(s => s.OptionName == Settings.COLOROPTIONMAXNUMBERCOLORANTS));
                        c.CfgDispenserOptions.RemoveRange(c.CfgDispenserOptions.Where(s => s.OptionName == Settings.DISPENSEROPTIONMINDOSEAMOUNT));
                        c.CfgColors.Add(new CfgColor { OptionName = Settings.COLOROPTIONMAXNUMBERCOLORANTS, CurrentValue = value, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                        c.CfgDispenserOptions.Add(new CfgDispenserOption { DispenserId = 1, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                        c.SaveChanges();
                    }
                }

                // A random suffix gives each run its own brand database.
                var database = "Mix2WinNextBrandCorrection" + Guid.NewGuid().ToString("N").Substring(0, 8);
                // The shotsize unit converts to litres by 0.001, while the tinting system and can
                // use litres.
                var ml = new Brand.Unit { UnitId = 1, Name = "ml", ShortName = "ml", IsVolume = true, ConversionFactor = 0.001 };
                var litre = new Brand.Unit { UnitId = 2, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 };
                var shotsize = new Brand.Shotsize { ShotsizeId = 1, Name = "ml", ShortName = "ml", Amount = 1, UnitId = 1, Unit = ml };
                var product = new Brand.Product { ProductId = 1, BrandId = 1, Name = "Wall", ShortName = "Wall", TintingSystemId = 1, TintingSystem = new Brand.TintingSystem { TintingSystemId = 1, Name = "TS", ShortName = "TS", UnitId = 2, Unit = litre, ShotsizeId = 1, Shotsize = shotsize } };
                var basepaint = new Brand.ProductBasepaint { ProductBasepaintId = 1, ProductId = 1, Name = "A", ShortName = "A", Density = 1, MaxColorantPercentage = 10 };
                using (var c = container.Resolve<IContextFactory<BrandDbContext>>().Create(database))
                {
                    c.Products.Add(product);
                    c.ProductBasepaints.Add(basepaint);
                    c.SaveChanges();
                }

                var cansize = new Brand.Cansize { CansizeId = 1, Contents = 1, UnitId = 2, Unit = litre };
                // Builds a colorant with the given id and shot count on the job's can and
                // shotsize; the remaining arguments stay fixed.
                DispenseColorant Colorant(int id, double shots) => new DispenseColorant(id, "C" + id, shots, false, 1, cansize, shotsize, null);
                var job = new HistoryUdcpDispenseJob
                {
                    Brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 1, DatabaseName = database }, Brand = new Brand.Brand { BrandId = 1 } },
                    Product = product, ProductBasepaint = basepaint, Cansize = cansize, NrOfCans = 1,
                    Colorants = new List<DispenseColorant> { Colorant(1, 10), Colorant(2, 4) }
                };
                var correction = container.Resolve<IDispenseCorrectionService>();

                MaxColorants("5");
                // Of colorant 1, 6 of 10 shots were dispensed and none of colorant 2, so the rest
                // is 4 shots of each.
                var rest = await correction.GetCorrectionRecipeAsync(job, new[] { Colorant(1, 6) });
                Assert.Equal(new[] { (1, 4.0), (2, 4.0) }, rest.Value.Select(dc => (dc.ColorantId, dc.Shots)));
                // After 9.8 dispensed, colorant 1 lacks 0.2 shot, below the 0.5 minimum dose, and
                // colorant 2 is complete, so nothing is left to correct.
                Assert.Empty((await correction.GetCorrectionRecipeAsync(job, new[] { Colorant(1, 9.8), Colorant(2, 4) })).Value);
                // Colorant 3 is not in the job's recipe, so the call fails instead of returning a
                // recipe.
                Assert.True((await correction.GetCorrectionRecipeAsync(job, new[] { Colorant(3, 1) })).IsFailure);

                // Two colorants where the settings allow one: no correction.
                MaxColorants("1");
                Assert.True((await correction.GetCorrectionRecipeAsync(job, new[] { Colorant(1, 6) })).IsFailure);
            }
        }

        [Fact]
        public void TheCopiesOfADispenseKeepItsOrderReference()
        {
            // A copy made by WithColorants or DefaultValues must carry OrderReference over.
            var dispense = new JaltaVan.Mix2WinNext.Models.Shared.Recipes.DispenseEntity { OrderReference = "PO-12" };

            // An empty colorant list is enough to produce a copy.
            Assert.Equal("PO-12", dispense.WithColorants(new List<DispenseColorant>()).OrderReference);
            Assert.Equal("PO-12", dispense.DefaultValues().OrderReference);
        }
    }
}
