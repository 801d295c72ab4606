/*
 * Maps a remark attached to a collection color onto ColorCollectionColorRemark, keyed by the
 * collection color and remark IDs and ordered by DisplayOrder.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorCollectionColorRemarkMap : ClassMap<ColorCollectionColorRemark>
    {
        public ColorCollectionColorRemarkMap()
        {
            Map(m => m.ColorCollectionColorId).Name("[ColorCollectionColorID]");
            Map(m => m.RemarkId).Name("[RemarkID]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }
}
