/*
 * Links a color made in one product to a related product and collection color, with an optional
 * recipe and base paint on each side. Only ids carry the recipes and base paints; navigation
 * covers the color, the related collection color and two products.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class RelatedProductColor
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int ColorId { get; set; }
        public Nullable<int> RecipeId { get; set; }
        public Nullable<int> ProductBasepaintId { get; set; }
        public int RelatedProductId { get; set; }
        public int RelatedColorCollectionColorId { get; set; }
        public Nullable<int> RelatedRecipeId { get; set; }
        public Nullable<int> RelatedProductBasepaintId { get; set; }

        public virtual ColorCollectionColor ColorCollectionColor { get; set; }
        public virtual Color Color { get; set; }
        public virtual Product Product { get; set; }
        public virtual Product Product1 { get; set; }
    }
}
