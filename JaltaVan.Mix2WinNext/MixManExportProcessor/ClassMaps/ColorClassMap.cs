/*
 * Maps a color class row onto ColorClass by bracketed header name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorClassMap : ClassMap<ColorClass>
    {
        public ColorClassMap()
        {
            Map(m => m.ColorClassId).Name("[ColorClassID]");
            // An empty type field reads as -1.
            Map(m => m.ColorClassTypeId).Name("[ColorClassTypeID]").Default(-1);
        }
    }
}
