/*
 * Resolves the CSV and ERP export services from the shared fixture. The CSV test expects a header
 * of property names, then one line per anonymous record, and false for a path whose folder does
 * not exist. The ERP test points the export path at a new folder and passes a job to
 * OnJobDispensed. It then reads the fixed-width file named after the delivery id and checks
 * selected lines.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Xunit;

    /// <summary>
    /// The CSV export and the ERP export file of a dispensed job.
    /// </summary>
    [Collection("Services")]
    public class ExportTests
    {
        private readonly ServicesFixture fixture;

        public ExportTests(ServicesFixture fixture) => this.fixture = fixture;

        [Fact]
        public void CsvExport_WritesTheRecords_AndReportsAFolderThatIsNotThere()
        {
            var file = Path.GetTempFileName();
            var csv = this.fixture.Resolve<ICsvExportService>();
            Assert.True(csv.Write(file, new[] { new { Colorant = "RO", Shots = 1.5 }, new { Colorant = "YO", Shots = 2.0 } }));
            // Doubles are written without trailing zeros: 2.0 becomes 2.
            Assert.Equal(new[] { "Colorant,Shots", "RO,1.5", "YO,2" }, File.ReadAllLines(file));
            // The folder file + ".none" is never created, so the write reports false.
            Assert.False(csv.Write(Path.Combine(file + ".none", "x.csv"), new[] { 1 }));
        }

        [Fact]
        public void ErpExport_WritesTheFixedWidthFileOfTheDelivery()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The export path setting decides which folder the file is written to.
            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALERPEXPORTPATH, folder);
            var job = new HistoryUdcpDispenseJob
            {
                DeliveryId = 42, Customer = new Customer { CustomerId = 7, Name = "Smith" }, ActuallyDispensedCans = 2, ColorName = "Sky", ColorNumber1 = "S-1",
                Product = new Product { ProductId = 3, Name = "Wall" }, ProductBasepaint = new ProductBasepaint { ProductBasepaintId = 5, Name = "Base A", Density = 1.2 },
                Cansize = new Cansize { Contents = 1, Unit = new Unit { IsVolume = true, ConversionFactor = 1 } },
                Colorants = { new DispenseColorant { Name = "ro", Shots = 12.5 } }
            };

            this.fixture.Resolve<IERPExportService>().OnJobDispensed(job);

            // The file name is the delivery id padded to eight digits, while the id inside the
            // file has nine.
            var lines = File.ReadAllLines(Path.Combine(folder, "00000042.txt"));
            Assert.Equal(new[] { "000000042", "000000007", "Smith".PadRight(50) }, new[] { lines[0], lines[3], lines[4] });
            // Ids are zero-padded to nine digits, the colorant name is upper-cased and padded to
            // ten characters, and amounts use a comma decimal separator: 12.5 shots becomes
            // 000000012,50.
            Assert.Equal(
                new[] { "Order Item?", "000000003", "000000005", "000000001000", "000000000002", "RO        ", "000000012,50", "000000000,00" },
                new[] { lines[7], lines[8], lines[12], lines[13], lines[14], lines[17], lines[27], lines[28] });
            // Removes the folder with the file written into it.
            Directory.Delete(folder, true);
        }
    }
}
