/*
 * Declares a plain ProductProductSpecification row type next to its CsvHelper map, so
 * product-to-specification pairs are read into this local class.
 */
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public class ProductProductSpecification
    {
        public int ProductId { get; set; }

        public int ProductSpecificationId { get; set; }
    }

    public sealed class ProductProductSpecificationMap : ClassMap<ProductProductSpecification>
    {
        public ProductProductSpecificationMap()
        {
            // Both properties are int and have no Default, so an empty field fails conversion.
            Map(m => m.ProductId).Name("[ProductID]");
            Map(m => m.ProductSpecificationId).Name("[ProductSpecificationID]");
        }
    }
}
