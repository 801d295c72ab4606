/*
 * Tells CsvHelper how to fill a ProductBasepaint entity from one exported CSV row, matching each
 * property to a header written with literal square brackets. Passing true to Map reuses a member
 * map that already exists for that property instead of adding a second one.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductBasepaintMap : ClassMap<ProductBasepaint>
    {
        public ProductBasepaintMap()
        {
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]");
            // An empty [ProductID] cell is read as -1, so the row still loads and -1 marks the
            // missing value.
            Map(m => m.ProductId, true).Name("[ProductID]").Default(-1);
            Map(m => m.Name, true).Name("[Name]");
            Map(m => m.ShortName, true).Name("[ShortName]");
            Map(m => m.Density, true).Name("[Density]");
            Map(m => m.MinColorantPercentage, true).Name("[MinColorantPct]");
            Map(m => m.MaxColorantPercentage, true).Name("[MaxColorantPct]");
            Map(m => m.BasepaintPercentage, true).Name("[BasepaintPct]");
            Map(m => m.PriceLevel, true).Name("[PriceLevel]");
            Map(m => m.DispenseSpeedTypeId, true).Name("[DispenseSpeedTypeID]");
            Map(m => m.SapSefi, true).Name("[SAP-SEFI]");
            Map(m => m.MaxColorantsPerRecipe, true).Name("[MaxColorantsPerRecipe]");
            Map(m => m.Penalty, true).Name("[Penalty]");
        }
    }
}
