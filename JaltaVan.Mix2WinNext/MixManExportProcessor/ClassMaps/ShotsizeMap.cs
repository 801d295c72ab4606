/*
 * Maps bracketed CSV headers onto Shotsize; when reading, an empty Amount field becomes 0 and an
 * empty UnitID becomes -1, while other columns have no fallback.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ShotsizeMap : ClassMap<Shotsize>
    {
        public ShotsizeMap()
        {
            this.Map(m => m.ShotsizeId).Name("[ShotsizeID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            this.Map(m => m.Amount).Name("[Amount]").Default(0);
            this.Map(m => m.UnitId).Name("[UnitID]").Default(-1);
        }
    }
}
