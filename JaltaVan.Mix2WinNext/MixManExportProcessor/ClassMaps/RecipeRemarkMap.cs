/*
 * Maps a recipe remark row, linking a recipe and basepaint to a remark id with a display order,
 * through bracketed header names.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{

    public sealed class RecipeRemarkMap: ClassMap<RecipeRemark>
    {
        public RecipeRemarkMap()
        {
            Map(m => m.RecipeId, true).Name("[RecipeID]");
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]");
            Map(m => m.RemarkId, true).Name("[RemarkID]");
            Map(m => m.DisplayOrder, true).Name("[DisplayOrder]");
        }
    }
}
