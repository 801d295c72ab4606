/*
 * Drives the partial-update file watchers end to end. A file is dropped into the watched folder,
 * the test polls the processed or failed folder until the watcher has moved it there, and then
 * checks the main database. The substrate watcher test expects an unreadable file to land in the
 * failed folder. The price watcher test first drops a broken archive, then a zip holding a price
 * XML, and checks every price table it fills. Each watcher is started before its drops and
 * disposed afterwards, and file names and database keys carry a random id for each instance.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Ionic.Zip;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates;
    using Xunit;

    public class PartialUpdateWatcherTests
    {
        /// <summary>
        /// A random id for each test instance, so this run's file names and price rows cannot be
        /// confused with those left by earlier runs.
        /// </summary>
        private readonly int _id = new Random().Next();

        // Drops a file into the watched folder and waits until the watcher has archived it into the folder.
        private static string DropAndWait(string name, Action<string> write, string archiveFolder)
        {
            // The file is written under the temp folder and only then moved, so write never works
            // inside the watched folder.
            var temporary = Path.Combine(Path.GetTempPath(), name);
            write(temporary);
            File.Move(temporary, Path.Combine(AppSettings.PartialUpdatesFolder, name));
            // 200 polls 100 ms apart give the watcher about 20 seconds; after that null is
            // returned and the caller's Assert.NotNull fails.
            for (var i = 0; i < 200; i++)
            {
                // Any file in the archive folder whose name starts with the dropped file's base
                // name counts, so a name the watcher has extended still matches.
                var archived = Directory.GetFiles(archiveFolder, Path.GetFileNameWithoutExtension(name) + "*").FirstOrDefault();
                if (archived != null)
                {
                    return archived;
                }

                Thread.Sleep(100);
            }

            return null;
        }

        public PartialUpdateWatcherTests()
        {
            // The folders of an installed program.
            Directory.CreateDirectory(AppSettings.PartialUpdateProcessed);
            Directory.CreateDirectory(AppSettings.PartialUpdateFailed);
        }

        [Fact]
        public void ASubstrateFileThatCannotBeReadEndsInTheFailedFolder()
        {
            var watcher = TestProgram.Resolve<SubstrateFileWatcher>();
            // Start returns a task; waiting on it makes sure the watcher is running before the
            // file arrives.
            watcher.Start().Wait();
            try
            {
                // An unclosed element is not readable XML, so the file is expected to be moved to
                // the failed folder.
                Assert.NotNull(DropAndWait($"substrates{_id}.substrate", path => File.WriteAllText(path, "<BackgroundSet>"), AppSettings.PartialUpdateFailed));
            }
            finally
            {
                // The watcher is disposed in finally, so it stops even when the wait fails.
                watcher.Dispose();
            }
        }

        [Fact]
        public void APriceFileDroppedIntoThePartialUpdatesFolderUpdatesThePrices()
        {
            // Every section is keyed by this run's id, so each Single lookup below finds exactly
            // the row this file creates.
            var xml = "<PriceData>"
                + $"<ColorantPrices><ColorantID>{_id}</ColorantID><Cost>1.5</Cost><Tax>21</Tax><Margin>30</Margin></ColorantPrices>"
                + $"<ProductPrices><BrandId>{_id}</BrandId><ProductID>2</ProductID><BasePaintID>3</BasePaintID><CanSizeID>4</CanSizeID>"
                + "<BasePaintcost>10</BasePaintcost><BasePaintTax>9</BasePaintTax><BasePaintMinPrice>12</BasePaintMinPrice><BasePaintMaxDiscount>5</BasePaintMaxDiscount></ProductPrices>"
                + $"<ProductMargins><BrandId>{_id}</BrandId><ProductID>2</ProductID><BasePaintID>3</BasePaintID><CanSizeID>4</CanSizeID><Margin1>1</Margin1><Margin2>2</Margin2><Delta>3</Delta></ProductMargins>"
                + $"<PriceGroups><PriceGroup>{_id}</PriceGroup><Price>7</Price></PriceGroups>"
                + $"<BrandPriceGroups><BrandID>{_id}</BrandID><PriceGroup>1</PriceGroup><Price>8</Price></BrandPriceGroups>"
                + $"<PriceVersion><Version>v{_id}</Version></PriceVersion></PriceData>";

            var watcher = TestProgram.Resolve<priFileWatcher>();
            watcher.Start().Wait();
            try
            {
                // Plain text under the .pri extension is not a zip archive and must go to the
                // failed folder; the valid archive dropped next through the same watcher must
                // still be processed.
                Assert.NotNull(DropAndWait($"broken{_id}.pri", path => File.WriteAllText(path, "not a zip"), AppSettings.PartialUpdateFailed));
                Assert.NotNull(DropAndWait($"prices{_id}.pri", path => { using (var zip = new ZipFile()) { zip.AddEntry("prices.xml", xml); zip.Save(path); } }, AppSettings.PartialUpdateProcessed));
            }
            finally
            {
                watcher.Dispose();
            }

            // The tables are read back only after the watcher is disposed, through a new context.
            using (var db = new MainDbContext())
            {
                var colorant = db.ColorantsPrice.Single(c => c.ColorantId == _id);
                Assert.Equal(new double?[] { 1.5, 21, 30 }, new[] { colorant.Cost, colorant.Tax, colorant.Margin });
                var basepaint = db.BasepaintsPrice.Single(b => b.BrandId == _id);
                Assert.Equal(new double?[] { 10, 9, 12, 5 }, new[] { basepaint.BasepaintCost, basepaint.BasepaintTax, basepaint.BasepaintMinPrice, basepaint.BasepaintMaxDiscount });
                Assert.Equal(3.0, db.BasepaintsMargin.Single(m => m.BrandId == _id).Delta);
                Assert.Equal(7.0, db.PriceGroupsPrice.Single(p => p.PriceGroup == _id).Price);
                Assert.Equal(8.0, db.PriceGroupsBrandPrice.Single(p => p.BrandId == _id).Price);
                // Single requires the version table to hold exactly one row, the version just
                // imported.
                Assert.Equal("v" + _id, db.PriceVersions.Single().Version);
            }
        }
    }
}
