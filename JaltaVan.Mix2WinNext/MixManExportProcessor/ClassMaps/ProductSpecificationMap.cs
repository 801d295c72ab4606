/*
 * Maps a CSV row onto a ProductSpecification entity, reading its own id and its type id from two
 * bracketed header columns.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductSpecificationMap : ClassMap<ProductSpecification>
    {
        public ProductSpecificationMap()
        {
            Map(m => m.ProductSpecificationId, true).Name("[ProductSpecificationID]");
            Map(m => m.ProductSpecificationTypeId, true).Name("[ProductSpecificationTypeID]");
        }
    }
}
