/*
 * A colorant of a tinting system as used in one product, identified by ProductId, TintingSystemId
 * and ColorantId. It carries an optional penalty and its per-base-paint constraints and K/S data.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class ProductColorant
    {
        public int ProductId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        /// <summary>
        /// Nullable; ProductBasepaint has its own Penalty, which is also nullable.
        /// </summary>
        public Nullable<double> Penalty { get; set; }

        public virtual ICollection<ProductBasepaintConstraint> ProductBasepaintConstraints { get; set; }
        public virtual ICollection<ProductColorantConstraint> ProductColorantConstraints { get; set; }
        public virtual ICollection<ProductColorantKS> ProductColorantKS { get; set; }
        public virtual ICollection<ProductColorantMultiKS> ProductColorantMultiKS { get; set; }
        public virtual Product Product { get; set; }
        public virtual TintingSystemColorant TintingSystemColorant { get; set; }
    }
}
