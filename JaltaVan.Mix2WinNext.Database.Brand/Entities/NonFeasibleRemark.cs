/*
 * Attaches a remark to a color and product pair, with an optional DisplayOrder that stays null
 * when no ordering is given.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class NonFeasibleRemark
    {
        public int ColorId { get; set; }
        public int ProductId { get; set; }
        public int RemarkId { get; set; }
        public Nullable<int> DisplayOrder { get; set; }

        public virtual Color Color { get; set; }
        public virtual Product Product { get; set; }
        public virtual Remark Remark { get; set; }
    }
}
