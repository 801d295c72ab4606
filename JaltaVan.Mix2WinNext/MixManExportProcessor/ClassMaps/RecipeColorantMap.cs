/*
 * Maps one colorant line of a recipe from a CSV row, keyed by recipe, basepaint, tinting system
 * and colorant.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class RecipeColorantMap : ClassMap<RecipeColorant>
    {
        public RecipeColorantMap()
        {
            Map(m => m.RecipeId, true).Name("[RecipeID]");
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]");
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]");
            Map(m => m.ColorantId, true).Name("[ColorantID]");
            // Empty [Volume] and [StepID] cells become 0, so such a line loads instead of failing.
            Map(m => m.Volume, true).Name("[Volume]").Default(0);
            Map(m => m.StepId, true).Name("[StepID]").Default(0);
        }
    }
}
