/*
 * Maps a color's reflectance link for a tinting system onto ColorReflectance by bracketed header
 * name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorReflectanceMap : ClassMap<ColorReflectance>
    {
        public ColorReflectanceMap()
        {
            Map(m => m.ColorId).Name("[ColorID]");
            Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            // An empty reflectance ID reads as -1.
            Map(m => m.ReflectanceId).Name("[ReflectanceID]").Default(-1);
        }
    }
}
