/*
 * Maps per-language names for a readymix undercoat, pairing the undercoat id and a language id
 * with a name and a short name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ReadymixUndercoatNameMap : ClassMap<ReadymixUndercoatName>
    {
        public ReadymixUndercoatNameMap()
        {
            Map(m => m.ReadymixUndercoatId, true).Name("[ReadymixUndercoatID]");
            Map(m => m.LanguageId, true).Name("[LanguageID]");
            Map(m => m.Name, true).Name("[Name]");
            Map(m => m.ShortName, true).Name("[ShortName]");
        }
    }
}
