/*
 * Declares a plain ColorRemark row type next to its CsvHelper map, so color-to-remark pairs are
 * read into this local class.
 */
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public class ColorRemark
    {
        public int ColorId { get; set; }

        public int RemarkId { get; set; }
    }

    public sealed class ColorRemarkMap : ClassMap<ColorRemark>
    {
        public ColorRemarkMap()
        {
            // Both properties are int and have no Default, so an empty field fails conversion.
            Map(m => m.ColorId).Name("[ColorID]");
            Map(m => m.RemarkId).Name("[RemarkID]");
        }
    }
}
