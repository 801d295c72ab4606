/*
 * Maps per-language text for a product specification from a CSV row. Each row pairs a
 * specification id with a language id and supplies the name, short name and description.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductSpecificationNameMap : ClassMap<ProductSpecificationName>
    {
        public ProductSpecificationNameMap()
        {
            Map(m => m.ProductSpecificationId, true).Name("[ProductSpecificationID]");
            Map(m => m.LanguageId, true).Name("[LanguageID]");
            Map(m => m.Name, true).Name("[Name]");
            Map(m => m.ShortName, true).Name("[ShortName]");
            Map(m => m.Description, true).Name("[Description]");
        }
    }
}
