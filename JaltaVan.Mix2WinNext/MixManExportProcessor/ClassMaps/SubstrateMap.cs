/*
 * Maps the SubstrateID and Name CSV headers, brackets included, onto Substrate properties; neither
 * column has a default.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class SubstrateMap : ClassMap<Substrate>
    {
        public SubstrateMap()
        {
            this.Map(m => m.SubstrateId).Name("[SubstrateID]");
            this.Map(m => m.Name).Name("[Name]");
        }
    }
}
