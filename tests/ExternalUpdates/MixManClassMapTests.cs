/*
 * Reads small tab-separated MixMan tables through the program's CsvHelper class maps and checks
 * the entity values they produce, including the defaults for empty fields. The generic Read helper
 * registers the class map TMap on a reader over the text and materialises every record as T.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using CsvHelper;
    using CsvHelper.Configuration;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps;
    using Xunit;

    public class MixManClassMapTests
    {
        // The MixMan tables are read as ExportProcessor and GenericStrategy read them.
        private static T[] Read<T, TMap>(string table) where TMap : ClassMap<T>
        {
            // The invariant culture makes 0.001 parse with a dot on any machine, and a null
            // BadDataFound lets fields with stray quotes through instead of raising an error.
            var configuration = new Configuration { Delimiter = "\t", CultureInfo = CultureInfo.InvariantCulture, BadDataFound = null };
            using (var csv = new CsvReader(new StringReader(table), configuration))
            {
                csv.Configuration.RegisterClassMap<TMap>();
                // A null MissingFieldFound stops rows with fewer fields than the header from
                // throwing.
                csv.Configuration.MissingFieldFound = null;
                return csv.GetRecords<T>().ToArray();
            }
        }

        [Fact]
        public void ClassMapsReadTabSeparatedTables()
        {
            // Liter has an empty DisplayOrder and Gram an empty ConversionFactor; the maps are
            // expected to turn these into 0 and 1, and to turn IsVolume 1 into true.
            var units = Read<Unit, UnitMap>("[UnitID]\t[Name]\t[ShortName]\t[DisplayOrder]\t[IsVolume]\t[ConversionFactor]\n"
                + "1\tLiter\tl\t\t1\t0.001\n2\tGram\tg\t3\t0\t\n");
            Assert.Equal(new[] { "Liter", "Gram" }, units.Select(u => u.Name));
            Assert.Equal(new[] { 0, 3 }, units.Select(u => u.DisplayOrder));
            Assert.Equal(new[] { 0.001, 1 }, units.Select(u => u.ConversionFactor));
            Assert.True(units[0].IsVolume);

            var brand = Read<Mix2WinBrand, Mix2WinBrandMap>("[Mix2WinBrandID]\t[GlobalID]\t[Name]\t[ShortName]\t[Description]\t[BOVersion]\t[PUVersion]\t[ReleaseDate]\n"
                + "7\t70\tBrand\tB\tA brand\t19\t4\t2019-05-01 00:00:00\n").Single();
            Assert.Equal((7, 19, 4, 2019), (brand.Mix2WinBrandId, brand.BOVersion, brand.PUVersion, brand.ReleaseDate.Year));

            // An empty Punch must become false and an empty Height null, and the SAP-ArticleID
            // column fills SapArticleId.
            var cansize = Read<ProductBasepaintCansize, ProductBasepaintCansizeMap>("[ProductBasepaintID]\t[CansizeID]\t[Barcode]\t[Punch]\t[Height]\t[AlternativeHeight]\t[Weight]\t[SAP-ArticleID]\n"
                + "5\t6\t871\t\t\t\t1.5\tSAP1\n").Single();
            Assert.Equal(("871", false, null, 1.5, "SAP1"), (cansize.Barcode, cansize.Punch, cansize.Height, cansize.Weight, cansize.SapArticleId));
        }
    }
}
