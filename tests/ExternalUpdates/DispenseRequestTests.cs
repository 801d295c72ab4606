/*
 * Tests how dispense request files are processed. Each test drops an XML file into the request
 * folder and then starts the watcher, which handles the files already there. A malformed request
 * must end up in the failed folder. A CaRMA request and a third-party request must end up in the
 * processed folder and become queued dispense jobs with the expected shots. The second test seeds
 * matching rows in the main database and in a brand database of its own, all keyed on one random
 * id. A finally block then detaches those main-database rows from the shared dispenser.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class DispenseRequestTests
    {
        [Fact]
        public void AMalformedDispenseRequestEndsInTheFailedFolder()
        {
            // The file is dropped before the watcher starts, because the watcher only handles
            // files that are already present when it starts.
            var name = Drop("<Unknown><Request /></Unknown>");
            Watch(TestProgram.Resolve<DispenseRequestsWatcher>());
            Assert.True(File.Exists(Path.Combine(AppSettings.DispenseRequestsFailedFolder, name)));
        }

        [Fact]
        public void ACarmaAndAThirdPartyRequestBecomeQueuedDispenseJobs()
        {
            // The active dispenser holds a tinting system of 1 ml shots with a colorant in a canister; the third-party
            // brand's product is tinted by that tinting system, with the colour "Sunset Red" (recipe: 5 shots of RO in 1 l of base A).
            var id = new Random().Next(100000, 99999999);
            var tag = "C" + id;
            var database = "Mix2WinNextBrand" + tag;
            var program = UI.UiProgram.Value; // the program's container with the dialog service its App adds; IoC on it
            using (var c = new MainDbContext())
            {
                // The first existing dispenser is reused; a new one is created only when the table
                // is empty.
                var dispenser = c.CfgDispensers.OrderBy(d => d.DispenserId).FirstOrDefault() ?? c.CfgDispensers.Add(new CfgDispenser { DispenserName = "Dispenser" });
                if (!c.CfgDispenserOptions.Any(o => o.DispenserId == dispenser.DispenserId && o.OptionName == Settings.DISPENSEROPTIONMINDOSEAMOUNT))
                {
                    c.CfgDispenserOptions.Add(new CfgDispenserOption { CfgDispenser = dispenser, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "", InputType = "Text", DataType = "String", Valid = true });
                }

                var colorant = new CfgColorant { ColorantId = id, ColorantName = tag, Rgb = "C04030" };
                // Each shot is 1 "ml", and the unit's conversion factor of 0.001 relates it to
                // litres.
                var shotsize = new Shotsize { ShotsizeId = id, Name = "ml", Amount = 1, Unit = new Unit { UnitId = id, Name = "ml", IsVolume = true, ConversionFactor = 0.001 } };
                c.CfgTintingSystems.Add(new CfgTintingSystem
                {
                    TintingSystemId = id, OptionName = tag, InputData = "", InputType = "Text", DataType = "String", Valid = true,
                    Unit = shotsize.Unit, Shotsize = shotsize, CfgColorants = new[] { colorant }, CfgDispensers = new[] { dispenser }
                });
                c.CfgCanisterColorants.Add(new CfgCanisterColorant { CfgDispenser = dispenser, CanisterId = id, CfgColorant = colorant, MaxCanisterVolume = 1000 });
                // The brand points to the per-run brand database that is filled below.
                c.CfgBrands.Add(new CfgBrand { BrandId = id, BrandName = tag, DatabaseName = database, BrandValid = true });
                c.SaveChanges();
            }

            try
            {
                // The brand context is opened on the database name given to the brand row above.
                using (var c = program.Resolve<IContextFactory<BrandDbContext>>().Create(database))
                {
                    c.Units.Add(new Brand.Unit { UnitId = id, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 });
                    // The ml unit takes id + 1 so it does not clash with the litre unit that uses
                    // id.
                    c.Units.Add(new Brand.Unit { UnitId = id + 1, Name = "ml", ShortName = "ml", IsVolume = true, ConversionFactor = 0.001 });
                    c.Shotsizes.Add(new Brand.Shotsize { ShotsizeId = id, Name = "ml", ShortName = "ml", Amount = 1, UnitId = id + 1 });
                    c.TintingSystems.Add(new Brand.TintingSystem { TintingSystemId = id, Name = tag, ShortName = tag, UnitId = id, ShotsizeId = id });
                    c.InShopCalctypes.Add(new Brand.InShopCalctype { InShopCalctypeId = 1, Name = "No", ShortName = "N" });
                    c.Brands.Add(new Brand.Brand { BrandId = id, Name = tag, ShortName = tag, UnitId = id, InShopCalctypeId = 1 });
                    c.Products.Add(new Brand.Product { ProductId = id, Name = tag, ShortName = tag, BrandId = id, TintingSystemId = id });
                    // The base paint is named "A", which is the name the third-party request asks
                    // for.
                    c.ProductBasepaints.Add(new Brand.ProductBasepaint { ProductBasepaintId = id, ProductId = id, Name = "A", ShortName = "A", Density = 1, MaxColorantPercentage = 10 });
                    c.Cansizes.Add(new Brand.Cansize { CansizeId = id, Contents = 1, UnitId = id });
                    c.ProductBasepaintCansizes.Add(new Brand.ProductBasepaintCansize { ProductBasepaintId = id, CansizeId = id });
                    c.TintingSystemCansizes.Add(new Brand.TintingSystemCansize { TintingSystemId = id, CansizeId = id, Name = "1 l", ShortName = "1 l" });
                    c.Colorants.Add(new Brand.Colorant { ColorantId = id, Density = 1, Rgb = 0xC04030 });
                    c.BrandColorants.Add(new Brand.BrandColorant { BrandId = id, ColorantId = id, Name = "RO", ShortName = "RO" });
                    c.TintingSystemColorants.Add(new Brand.TintingSystemColorant { TintingSystemId = id, ColorantId = id, Name = "RO", ShortName = "RO" });
                    c.ColorCollections.Add(new Brand.ColorCollection { ColorCollectionId = id, Name = tag, ShortName = tag });
                    c.BrandColorCollections.Add(new Brand.BrandColorCollection { BrandId = id, ColorCollectionId = id, Name = tag, ShortName = tag });
                    c.ProductColorCollections.Add(new Brand.ProductColorCollection { ProductId = id, ColorCollectionId = id });
                    c.Colors.Add(new Brand.Color { ColorId = id });
                    Databases.BrandColors.Add(c, id, id, id, "Sunset Red");
                    c.Recipes.Add(new Brand.Recipe { RecipeId = id, ProductBasepaintId = id, ColorId = id, TintingSystemId = id, CansizeId = id, Description = tag });
                    // A volume of 5 for the 1-litre can size gives the 5 shots that are asserted
                    // for the third-party job.
                    c.RecipeColorants.Add(new Brand.RecipeColorant { RecipeId = id, ProductBasepaintId = id, TintingSystemId = id, ColorantId = id, Volume = 5, StepId = 1 });
                    c.SaveChanges();
                }

                Set(Settings.GENERALGDPRCONSENTREQUIRED, "false"); // the customer of the request is kept

                // CaRMA: 3 units of the colorant at 1000 units a litre are 3 ml, 3 shots of 1 ml.
                var carma = Drop($"<DispenseRequests><RequestOrigin>CaRMA</RequestOrigin><DispenseRequest><ColorName>Dune</ColorName><SourceName>{tag}</SourceName>" +
                    $"<BasePaintName>B</BasePaintName><CanSize>2.5</CanSize><NumberOfCans>2</NumberOfCans><Colorants><UnitsPerLiter>1000</UnitsPerLiter>" +
                    $"<Colorant><Name>{tag}</Name><Units>3</Units></Colorant></Colorants></DispenseRequest></DispenseRequests>");
                // The third-party request names the brand, product, base paint and colour seeded
                // above, and asks for 3 cans of 1.
                var thirdParty = Drop($"<DispenseRequest><BrandName>{tag}</BrandName><ProductName>{tag}</ProductName><BasePaintName>A</BasePaintName>" +
                    "<ColorName>Sunset Red</ColorName><CanContents>1</CanContents><NumberOfCans>3</NumberOfCans></DispenseRequest>");
                Watch(program.Resolve<DispenseRequestsWatcher>());

                Assert.True(File.Exists(Path.Combine(AppSettings.DispenseRequestsProcessedFolder, carma)) && File.Exists(Path.Combine(AppSettings.DispenseRequestsProcessedFolder, thirdParty)));
                // The queue is filtered by the per-run name. The CaRMA job qualifies because its
                // SourceName is that same name.
                var jobs = program.Resolve<IQueueService>().Queue.Where(j => j.ProductName == tag).ToList();
                var carmaJob = jobs.Single(j => j.Origin == DispenseFlows.UdcpSeparated);
                // A CanSize of 2.5 in the request becomes a CansizeContents of 2500 in the job.
                Assert.True(carmaJob.BasepaintName == "B" && carmaJob.CansizeContents == 2500 && carmaJob.NrOfCans == 2);
                // Rounding to six decimals absorbs floating-point error. Three units at 1000 units
                // per litre are 0.003 l, which is 3 ml, or 3 shots of 1 ml.
                Assert.Equal((id, 3d), (carmaJob.Colorants.Single().ColorantId, Math.Round(carmaJob.Colorants.Single().Shots, 6)));
                var thirdPartyJob = Assert.IsAssignableFrom<IHistoryUdcpDispenseJob>(jobs.Single(j => j.Origin == DispenseFlows.ExternalDispense));
                Assert.True(thirdPartyJob.ColorName == "Sunset Red" && thirdPartyJob.BasepaintName == "A" && thirdPartyJob.NrOfCans == 3);
                Assert.Equal((id, 5d), (thirdPartyJob.Colorants.Single().ColorantId, Math.Round(thirdPartyJob.Colorants.Single().Shots, 6)));
            }
            finally
            {
                // The dispenser of the other tests keeps its own tinting systems (which limit the products) and canisters.
                using (var c = new MainDbContext())
                {
                    // Only the link between the test tinting system and the dispenser is cleared,
                    // so the shared dispenser no longer limits its products to it. The canisters
                    // holding the test colorant and the brand row are removed next.
                    c.CfgTintingSystems.Include(t => t.CfgDispensers).Single(t => t.TintingSystemId == id).CfgDispensers.Clear();
                    c.CfgCanisterColorants.RemoveRange(c.CfgCanisterColorants.Where(cc => cc.ColorantId == id));
                    c.CfgBrands.Remove(c.CfgBrands.Find(id));
                    c.SaveChanges();
                }
            }
        }

        /// <summary>Drops a request in the folder, with dispense requests allowed; gives its file name.</summary>
        private static string Drop(string xml)
        {
            // Third-party dispense jobs are enabled on every drop, so each test works whatever
            // state earlier tests left behind.
            Set(Settings.GENERALALLOWTHIRDPARTYDISPENSEJOBS, "true");
            // A GUID name keeps each dropped file apart, and it is the name the tests look for in
            // the processed or failed folder.
            var name = Guid.NewGuid().ToString("N") + ".xml";
            Directory.CreateDirectory(AppSettings.DispenseRequestsFolder);
            File.WriteAllText(Path.Combine(AppSettings.DispenseRequestsFolder, name), xml);
            return name;
        }

        private static void Set(string name, string value)
        {
            using (var db = new MainDbContext())
            {
                // A missing setting is created as a Bool option, and the value is written in
                // either case.
                var setting = db.CfgGeneralSettings.FirstOrDefault(s => s.OptionName == name)
                    ?? db.CfgGeneralSettings.Add(new CfgGeneralSetting { OptionName = name, InputData = string.Empty, InputType = "Bool", DataType = "Bool", Valid = true });
                setting.CurrentValue = value;
                db.SaveChanges();
            }
        }

        /// <summary>Starts the watcher, which at its start handles the requests that are already there.</summary>
        private static void Watch(DispenseRequestsWatcher watcher)
        {
            try
            {
                // Waiting on Start blocks until the requests already in the folder have been
                // handled, so the checks that follow see the moved files.
                watcher.Start().Wait();
            }
            finally
            {
                // Dispose runs in finally, so the watcher is released even when starting it
                // throws.
                watcher.Dispose();
            }
        }
    }
}
