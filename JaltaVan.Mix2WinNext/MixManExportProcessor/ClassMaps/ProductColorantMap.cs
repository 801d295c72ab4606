/*
 * Maps a CSV row onto a ProductColorant entity, keyed by product, tinting system and colorant,
 * with a penalty value, all matched through bracketed header names.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductColorantMap : ClassMap<ProductColorant>
    {
        public ProductColorantMap()
        {
            Map(m => m.ProductId, true).Name("[ProductID]");
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]");
            Map(m => m.ColorantId, true).Name("[ColorantID]");
            Map(m => m.Penalty, true).Name("[Penalty]");
        }
    }
}
