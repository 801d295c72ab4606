/*
 * Binds each bracketed CSV header to a Reflectance property so CsvHelper can read or write these
 * rows; only the three Cie columns get a fallback value.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ReflectanceMap : ClassMap<Reflectance>
    {
        public ReflectanceMap()
        {
            this.Map(m => m.ReflectanceId).Name("[ReflectanceID]");
            this.Map(m => m.Acc).Name("[ACC]");
            // When reading, an empty CieL, Ciea or Cieb field becomes 0 instead of failing
            // conversion.
            this.Map(m => m.CieL).Name("[CieL]").Default(0);
            this.Map(m => m.Ciea).Name("[Ciea]").Default(0);
            this.Map(m => m.Cieb).Name("[Cieb]").Default(0);
            this.Map(m => m.Rgb).Name("[RGB]");
            this.Map(m => m.GlossDataColor).Name("[Gloss_DataColor]");
            this.Map(m => m.Gloss2014).Name("[Gloss2014]");
            this.Map(m => m.Data).Name("[Data]");
        }
    }
}
