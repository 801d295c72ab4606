/*
 * Defines a two-integer row type linking a brand id to a remark id, and the CsvHelper map that
 * fills it from columns whose headers are the literal bracketed names.
 */
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public class BrandRemark
    {
        public int BrandId { get; set; }

        public int RemarkId { get; set; }
    }
    public sealed class BrandRemarkMap : ClassMap<BrandRemark>
    {
        public BrandRemarkMap()
        {
            Map(m => m.BrandId, true).Name("[BrandID]");
            Map(m => m.RemarkId, true).Name("[RemarkID]");
        }
    }
}
