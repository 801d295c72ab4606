/*
 * Maps a color class type row onto ColorClassType by bracketed header name, covering its ID, its
 * full and short names and its display order.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorClassTypeMap : ClassMap<ColorClassType>
    {
        public ColorClassTypeMap()
        {
            Map(m => m.ColorClassTypeId).Name("[ColorClassTypeID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }
}
