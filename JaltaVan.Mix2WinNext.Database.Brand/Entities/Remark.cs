/*
 * A remark identified by RemarkId and a GlobalId, with its localized texts in RemarkNames and the
 * brands, colors, products and recipes it is attached to.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class Remark
    {
        public int RemarkId { get; set; }
        public int GlobalId { get; set; }

        public virtual ICollection<RecipeRemark> RecipeRemarks { get; set; }
        public virtual ICollection<RemarkName> RemarkNames { get; set; }
        public virtual ICollection<Brand> Brands { get; set; }
        public virtual ICollection<Color> Colors { get; set; }
        public virtual ICollection<Product> Products { get; set; }
    }
}
