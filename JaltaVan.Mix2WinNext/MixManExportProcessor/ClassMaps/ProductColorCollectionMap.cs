/*
 * Maps which color collections a product offers onto ProductColorCollection, with one product and
 * collection ID pair per row.
 */
using CsvHelper.Configuration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductColorCollectionMap : ClassMap<ProductColorCollection>
    {
        public ProductColorCollectionMap()
        {
            Map(m => m.ProductId).Name("[ProductID]");
            Map(m => m.ColorCollectionId).Name("[ColorCollectionID]");
        }
    }
}
