/*
 * Holds an optional minimum and maximum colorant percentage for one colorant in one base paint;
 * ProductId, TintingSystemId and ColorantId together identify the ProductColorant row it refers
 * to.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class ProductBasepaintConstraint
    {
        public int ProductBasepaintId { get; set; }
        public int ProductId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        public Nullable<double> MinColorantPercentage { get; set; }
        public Nullable<double> MaxColorantPercentage { get; set; }

        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual ProductColorant ProductColorant { get; set; }
    }
}
