/*
 * Maps a CSV row onto a ReadymixUndercoat entity, which takes only its id from the export.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ReadymixUndercoatMap : ClassMap<ReadymixUndercoat>
    {
        public ReadymixUndercoatMap()
        {
            Map(m => m.ReadymixUndercoatId, true).Name("[ReadymixUndercoatID]");
        }
    }
}
