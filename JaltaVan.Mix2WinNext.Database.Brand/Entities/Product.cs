/*
 * A product of a brand within one tinting system, carrying its base paints, colorants, color
 * collections, remarks and specifications as navigation collections. ProductRemark builds display
 * text from the attached remarks and falls back to Description when they give nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class Product
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public int BrandId { get; set; }
        public int TintingSystemId { get; set; }
        public bool ExcludeForCalculations { get; set; }
        public Nullable<int> DisplayOrder { get; set; }
        public Nullable<int> InShopCalctypeId { get; set; }
        public string AlternativeName { get; set; }
        public System.DateTime DateCreated { get; set; }
        public Nullable<System.DateTime> DateExpire { get; set; }
        public string BinderClassification { get; set; }
        public string SDSDescription { get; set; }
        public string TDSDescription { get; set; }

        public virtual Brand Brand { get; set; }
        public virtual ICollection<ColorProductAvailability> ColorProductAvailabilities { get; set; }
        public virtual InShopCalctype InShopCalctype { get; set; }
        public virtual ICollection<ProductBasepaint> ProductBasepaints { get; set; }
        public virtual ICollection<ProductColorant> ProductColorants { get; set; }
        public virtual ICollection<ProductColorCollection> ProductColorCollections { get; set; }
        public virtual TintingSystem TintingSystem { get; set; }
        public virtual ICollection<RelatedProductColor> RelatedProductColors { get; set; }
        public virtual ICollection<RelatedProductColor> RelatedProductColors1 { get; set; }
        public virtual ICollection<ProductSpecification> ProductSpecifications { get; set; }

        public virtual ICollection<Remark> Remarks { get; set; }

        /// <summary>
        /// Computed on each read and never stored. It reads Remarks, so those remarks and their
        /// RemarkNames must be loaded for the result to include them.
        /// </summary>
        public string ProductRemark
        {
            get
            {
                var productRemark = string.Empty;

                // A null Remarks collection is skipped, which leaves the text empty so the
                // Description fallback applies.
                if (Remarks != null)
                {
                    foreach (var remark in Remarks)
                    {
                        // Appends only the first RemarkName of each remark, in collection order
                        // and with no separator, so the names "Dry" and "Matt" give "DryMatt". A
                        // null remark, null RemarkNames, an empty name list or a null Name adds
                        // nothing.
                        productRemark +=
                            remark?.RemarkNames?.FirstOrDefault()?.Name;
                    }
                }

                // Also applies when every remark contributed empty text; the result is then null
                // if Description is null.
                if (string.IsNullOrEmpty(productRemark))
                {
                    productRemark = Description;
                }

                return productRemark;
            }
        }

    }
}
