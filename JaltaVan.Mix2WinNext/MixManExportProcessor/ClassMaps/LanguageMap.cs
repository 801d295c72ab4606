/*
 * Tells CsvHelper which CSV header feeds each Language property; the square brackets are part of
 * each header name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class LanguageMap : ClassMap<Language>
    {
        public LanguageMap()
        {
            this.Map(m => m.LanguageId).Name("[LanguageID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
        }
    }
}
