/*
 * Maps bracketed CSV headers onto TintingSystem, including the UnitID, ShotsizeID and
 * CriteriaSetID columns.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class TintingSystemMap : ClassMap<TintingSystem>
    {
        public TintingSystemMap()
        {
            this.Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            // When reading, empty UnitID and ShotsizeID fields become -1; CriteriaSetID gets no
            // fallback.
            this.Map(m => m.UnitId).Name("[UnitID]").Default(-1);
            this.Map(m => m.ShotsizeId).Name("[ShotsizeID]").Default(-1);
            this.Map(m => m.CriteriaSetId).Name("[CriteriaSetID]");
        }
    }
}
