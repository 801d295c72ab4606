/*
 * Fills a ProductColorantConstraint from a CSV row by matching five integer id properties to
 * bracketed header names. No defaults are declared, so every column is read as it stands.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductColorantConstraintMap : ClassMap<ProductColorantConstraint>
    {
        public ProductColorantConstraintMap()
        {
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]");
            Map(m => m.ProductId, true).Name("[ProductID]");
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]");
            Map(m => m.ColorantId, true).Name("[ColorantID]");
            Map(m => m.ColorantSetId, true).Name("[ColorantSetID]");
        }
    }
}
