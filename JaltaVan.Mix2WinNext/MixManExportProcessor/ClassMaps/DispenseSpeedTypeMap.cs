/*
 * Maps a dispense speed type row onto DispenseSpeedType, covering its ID, its full and short names
 * and its display order, by bracketed header name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class DispenseSpeedTypeMap : ClassMap<DispenseSpeedType>
    {
        public DispenseSpeedTypeMap()
        {
            Map(m => m.DispenseSpeedTypeId).Name("[DispenseSpeedTypeID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }
}
