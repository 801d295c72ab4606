/*
 * Maps an exported recipe row onto a Recipe entity through bracketed header names. The color,
 * tinting-system and can-size ids fall back to -1 when empty.
 */
using System;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class RecipeMap : ClassMap<Recipe>
    {
        public RecipeMap()
        {
            Map(m => m.RecipeId, true).Name("[RecipeID]");
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]");
            Map(m => m.ColorId, true).Name("[ColorID]").Default(-1);
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]").Default(-1);
            Map(m => m.CansizeId, true).Name("[CansizeID]").Default(-1);
            Map(m => m.ReadymixUndercoatId, true).Name("[ReadymixUndercoatID]");
            Map(m => m.Description, true).Name("[Description]");
            // An empty creation date becomes DateTime.MinValue. The other columns declare no
            // default and are read as they stand.
            Map(m => m.DateCreated, true).Name("[DateCreated]").Default(DateTime.MinValue);
            Map(m => m.Laboratory, true).Name("[Laboratory]");
            Map(m => m.PriceLevel, true).Name("[PriceLevel]");
            Map(m => m.PigmentClassification, true).Name("[PigmentClassification]");
            Map(m => m.LargoRecipeID, true).Name("[LargoRecipeID]");
        }
    }
}
