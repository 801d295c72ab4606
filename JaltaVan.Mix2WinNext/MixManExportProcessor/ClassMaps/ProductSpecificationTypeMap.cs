/*
 * Maps a CSV row onto a ProductSpecificationType entity, reading the type id, the names and the
 * display order from bracketed header columns.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductSpecificationTypeMap : ClassMap<ProductSpecificationType>
    {
        public ProductSpecificationTypeMap()
        {
            Map(m => m.ProductSpecificationTypeId, true).Name("[ProductSpecificationTypeID]");
            Map(m => m.Name, true).Name("[Name]");
            Map(m => m.ShortName, true).Name("[ShortName]");
            Map(m => m.DisplayOrder, true).Name("[DisplayOrder]");
        }
    }
}
