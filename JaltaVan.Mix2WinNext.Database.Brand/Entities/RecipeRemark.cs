/*
 * Attaches a remark to a recipe in a base paint, with an optional DisplayOrder; only the Remark
 * navigation is declared.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class RecipeRemark
    {
        public int RecipeId { get; set; }
        public int ProductBasepaintId { get; set; }
        public int RemarkId { get; set; }
        public Nullable<int> DisplayOrder { get; set; }

        public virtual Remark Remark { get; set; }
    }
}
