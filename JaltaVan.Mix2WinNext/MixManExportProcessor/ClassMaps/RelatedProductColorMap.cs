/*
 * Maps the bracketed CSV headers of a row onto RelatedProductColor, where a product, color, recipe
 * and base paint id each sit beside a matching related id.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class RelatedProductColorMap : ClassMap<RelatedProductColor>
    {
        public RelatedProductColorMap()
        {
            this.Map(m => m.Id).Name("[ID]");
            this.Map(m => m.ProductId).Name("[ProductID]");
            this.Map(m => m.ColorId).Name("[ColorID]");
            this.Map(m => m.RecipeId).Name("[RecipeID]");
            // The Related columns mirror ProductID, ColorID, RecipeID and ProductBasepaintID
            // above; no column in this map sets a Default, so empty fields get no fallback.
            this.Map(m => m.RelatedProductId).Name("[RelatedProductID]");
            this.Map(m => m.RelatedColorCollectionColorId).Name("[RelatedColorCollectionColorID]");
            this.Map(m => m.RelatedRecipeId).Name("[RelatedRecipeID]");
            this.Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]");
            this.Map(m => m.RelatedProductBasepaintId).Name("[RelatedProductBasepaintID]");
        }
    }
}
