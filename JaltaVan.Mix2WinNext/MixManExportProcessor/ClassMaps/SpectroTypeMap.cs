/*
 * Maps the SpectroTypeID, Name and SubstrateID CSV headers onto SpectroType; SubstrateID uses the
 * same header name that SubstrateMap reads.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class SpectroTypeMap : ClassMap<SpectroType>
    {
        public SpectroTypeMap()
        {
            this.Map(m => m.SpectroTypeId).Name("[SpectroTypeID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.SubstrateId).Name("[SubstrateID]");
        }
    }
}
