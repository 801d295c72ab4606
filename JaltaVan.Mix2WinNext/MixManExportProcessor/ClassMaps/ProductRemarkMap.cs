/*
 * Declares a plain ProductRemark row type and maps it, so product-to-remark ID pairs are read into
 * this local class.
 */
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public class ProductRemark
    {
        public int ProductId { get; set; }

        public int RemarkId { get; set; }
    }

    public sealed class ProductRemarkMap : ClassMap<ProductRemark>
    {
        public ProductRemarkMap()
        {
            // Neither int column has a Default, so an empty field fails conversion.
            Map(m => m.ProductId).Name("[ProductID]");
            Map(m => m.RemarkId).Name("[RemarkID]");
        }
    }
}
