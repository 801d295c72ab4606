/*
 * A stored recipe for one color in one base paint, tinting system and can size, with its colorant
 * amounts, remarks and related-product links as collections.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class Recipe
    {
        public int RecipeId { get; set; }
        /// <summary>
        /// The base paint, color, tinting system and can size ids are required; ReadymixUndercoatId
        /// and PriceLevel are nullable and may be absent.
        /// </summary>
        public int ProductBasepaintId { get; set; }
        public int ColorId { get; set; }
        public int TintingSystemId { get; set; }
        public int CansizeId { get; set; }
        public Nullable<int> ReadymixUndercoatId { get; set; }
        public string Description { get; set; }
        public System.DateTime DateCreated { get; set; }
        public string Laboratory { get; set; }
        public Nullable<int> PriceLevel { get; set; }
        public string PigmentClassification { get; set; }
        public string LargoRecipeID { get; set; }

        public virtual Color Color { get; set; }
        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual ReadymixUndercoat ReadymixUndercoat { get; set; }
        /// <summary>
        /// Each RecipeColorant holds the volume of one colorant and repeats this recipe's
        /// ProductBasepaintId and TintingSystemId.
        /// </summary>
        public virtual ICollection<RecipeColorant> RecipeColorants { get; set; }
        public virtual TintingSystemCansize TintingSystemCansize { get; set; }
        public virtual Cansize Cansize { get; set; }
        public virtual ICollection<RecipeRemark> RecipeRemarks { get; set; }
        public virtual ICollection<RelatedProductColor> RelatedProductColors { get; set; }
    }
}
