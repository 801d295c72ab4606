/*
 * Maps the RemarkID and GlobalID CSV headers onto Remark; when reading, an empty GlobalID field
 * becomes -1.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class RemarkMap : ClassMap<Remark>
    {
        public RemarkMap()
        {
            this.Map(m => m.RemarkId).Name("[RemarkID]");
            this.Map(m => m.GlobalId).Name("[GlobalID]").Default(-1);
        }
    }
}
