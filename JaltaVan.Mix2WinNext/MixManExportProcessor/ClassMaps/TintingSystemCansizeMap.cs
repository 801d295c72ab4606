/*
 * Maps bracketed CSV headers onto TintingSystemCansize, where each row pairs a TintingSystemID
 * with a CansizeID and adds a name and short name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class TintingSystemCansizeMap : ClassMap<TintingSystemCansize>
    {
        public TintingSystemCansizeMap()
        {
            this.Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            this.Map(m => m.CansizeId).Name("[CansizeID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
        }
    }
}
