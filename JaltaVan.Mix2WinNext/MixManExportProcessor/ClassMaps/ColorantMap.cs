/*
 * Maps a colorant row, made of its ID, density and RGB value, onto Colorant by bracketed header
 * name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorantMap : ClassMap<Colorant>
    {
        public ColorantMap()
        {
            Map(m => m.ColorantId).Name("[ColorantID]");
            Map(m => m.Density).Name("[Density]");
            // An empty RGB field reads as 0.
            Map(m => m.Rgb).Name("[RGB]").Default(0);
        }
    }
}
