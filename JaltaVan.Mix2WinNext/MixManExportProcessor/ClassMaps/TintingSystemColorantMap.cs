/*
 * Maps bracketed CSV headers onto TintingSystemColorant, pairing a TintingSystemID with a
 * ColorantID and adding name, short name and DoNotDispense; no column has a default value.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class TintingSystemColorantMap : ClassMap<TintingSystemColorant>
    {
        public TintingSystemColorantMap()
        {
            this.Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            this.Map(m => m.ColorantId).Name("[ColorantID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            this.Map(m => m.DoNotDispense).Name("[DoNotDispense]");
        }
    }
}
