/*
 * Maps bracketed CSV headers onto RemarkName, where each row carries a RemarkID and a LanguageID
 * beside the name, short name and description text.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class RemarkNameMap : ClassMap<RemarkName>
    {
        public RemarkNameMap()
        {
            this.Map(m => m.RemarkId).Name("[RemarkID]");
            this.Map(m => m.LanguageId).Name("[LanguageID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            this.Map(m => m.Description).Name("[Description]");
        }
    }
}
