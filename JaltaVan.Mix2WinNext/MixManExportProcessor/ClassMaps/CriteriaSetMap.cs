/*
 * Maps a criteria set row, made of its ID, its full and short names and its Data column, onto
 * CriteriaSet by bracketed header name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class CriteriaSetMap : ClassMap<CriteriaSet>
    {
        public CriteriaSetMap()
        {
            Map(m => m.CriteriaSetId).Name("[CriteriaSetID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.Data).Name("[Data]");
        }
    }
}
