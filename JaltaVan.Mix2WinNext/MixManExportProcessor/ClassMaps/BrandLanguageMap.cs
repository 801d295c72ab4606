/*
 * Maps the two bracketed ID columns of a brand-to-language pairing onto BrandLanguage for
 * CsvHelper reading or writing.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class BrandLanguageMap : ClassMap<BrandLanguage>
    {
        public BrandLanguageMap()
        {
            Map(m => m.BrandId).Name("[BrandID]");
            Map(m => m.LanguageId).Name("[LanguageID]");
        }
    }
}
