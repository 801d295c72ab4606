/*
 * Runs a MixMan partial update through the program's export processor against a brand test
 * database and checks its result codes, the unit row it writes and how it fails. Process builds a
 * schema stream and an update stream with the Stream helper and hands them, together with one
 * installed-brand record, to ProcessPartialUpdate. The installed brand's id, BOVersion and
 * PUVersion decide which result comes back. The tests share the database named in Database, and
 * each test instance keys its unit row by a random id.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.Text;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.MixManExportProcessor;
    using Xunit;

    public class ExportProcessorTests
    {
        private const string Database = "Mix2WinBrandPu2Test";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random unit id and
        /// stays apart from rows that earlier runs left in the shared database.
        /// </summary>
        private readonly int _unitId = new Random().Next();

        /// <summary>
        /// Encoding.UTF8.GetBytes adds no byte order mark, so the stream starts directly with the
        /// table text; the stream is passed on after the write without being rewound here.
        /// </summary>
        private static MemoryTributary Stream(string name, string text)
        {
            var stream = new MemoryTributary(name);
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            return stream;
        }

        // A PU2 of brand M2W7 for major version 19 whose minor version 3 renames a unit.
        private BrandUpdateResults Process(int boVersion, int puVersion, int brandId = 7, string conversionFactor = "0.001") =>
            TestProgram.Resolve<IExportProcessor>().ProcessPartialUpdate(
                new[]
                {
                    Stream("puschema", "Units\t[UnitID]\t[Name]\t[ShortName]\t[DisplayOrder]\t[IsVolume]\t[ConversionFactor]\n"),
                    Stream("pu", $"M2W7\tType\tOperation\tKey\tBO19\n3\tUnits\tU\t{_unitId}\t{_unitId}\tLiter\tl\t1\t1\t{conversionFactor}\n")
                },
                new[] { new Mix2WinBrand { Mix2WinBrandId = brandId, BOVersion = boVersion, PUVersion = puVersion } },
                Database);

        [Fact]
        public void PartialUpdatesAreCheckedAgainstTheInstalledBrand()
        {
            // Installed brand 8 against the file's brand 7 gives MigrationNotExecuted, and
            // installed major 18 against the file's BO19 gives MajorVersionMismatch; an installed
            // minor version of 3 already equals the update's minor 3, so there is nothing left to
            // apply.
            Assert.Equal(BrandUpdateResults.MigrationNotExecuted, Process(19, 2, brandId: 8));
            Assert.Equal(BrandUpdateResults.MajorVersionMismatch, Process(18, 2));
            Assert.Equal(BrandUpdateResults.NothingToUpdate, Process(19, 3));
        }

        [Fact]
        public void APartialUpdateUpdatesTheBrandDatabase()
        {
            Databases.PresentationCoreStandIn.Install();
            var factory = TestProgram.Resolve<IContextFactory<BrandDbContext>>();
            using (var context = factory.Create(Database))
            {
                context.Units.Add(new Unit { UnitId = _unitId, Name = "Litre", ShortName = "L", ConversionFactor = 1 });
                context.SaveChanges();
            }

            // Installed minor 2 is one below the update's 3, so the rename runs on the row added
            // above.
            Assert.Equal(BrandUpdateResults.PartialUpdateSuccessful, Process(19, 2));

            using (var context = factory.Create(Database))
            {
                var unit = context.Units.Find(_unitId);
                // The update row sets Name Liter, ShortName l, IsVolume 1 and the ConversionFactor
                // text 0.001, replacing Litre, L and 1.
                Assert.Equal(("Liter", "l", 0.001, true), (unit.Name, unit.ShortName, unit.ConversionFactor, unit.IsVolume));
            }
        }

        [Fact]
        public void APartialUpdateWithARowThatCannotBeReadIsNotReportedAsDone()
        {
            Databases.PresentationCoreStandIn.Install();
            // A ConversionFactor of "one" cannot be read as a number, so the CsvHelper exception
            // must escape instead of a result code being returned.
            Assert.ThrowsAny<CsvHelper.CsvHelperException>(() => Process(19, 2, conversionFactor: "one"));
        }

        [Fact]
        public void ATableWithoutByteOrderMarkIsReadFromItsFirstByte()
        {
            Databases.PresentationCoreStandIn.Install();
            var table = Stream("Units", "[UnitID]\t[Name]\t[ShortName]\t[DisplayOrder]\t[IsVolume]\t[ConversionFactor]\n");
            // There is no assertion: the test passes as long as the conversion does not throw on a
            // stream whose first byte is the header's opening bracket.
            TestProgram.Resolve<IExportProcessor>().ConvertNamedMemoryStreamToTable(table, Database);
        }
    }
}
