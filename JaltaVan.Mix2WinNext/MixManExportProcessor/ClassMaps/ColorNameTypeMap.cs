/*
 * Maps a color name type row onto ColorNameType, covering its ID, its full and short names and its
 * display order.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorNameTypeMap : ClassMap<ColorNameType>
    {
        public ColorNameTypeMap()
        {
            Map(m => m.ColorNameTypeId).Name("[ColorNameTypeID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }
}
