/*
 * Maps ProductColorantMultiKS rows, keyed by product, tinting system, colorant and base paint,
 * together with the spectro type, the reflection type and a Data column.
 */
using CsvHelper.Configuration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductColorantMultiKSMap : ClassMap<ProductColorantMultiKS>
    {
        public ProductColorantMultiKSMap()
        {
            Map(m => m.ProductId).Name("[ProductID]");
            Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            Map(m => m.ColorantId).Name("[ColorantID]");
            // An empty base paint ID reads as -1. The other columns have no fallback for empty
            // fields.
            Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]").Default(-1);
            Map(m => m.SpectroTypeId).Name("[SpectroTypeID]");
            Map(m => m.ReflectionType).Name("[ReflectionType]");
            Map(m => m.Data).Name("[Data]");
        }
    }
}
