/*
 * A base paint of one product, holding optional numeric limits and settings as nullable values. It
 * links to its can sizes, constraints, K/S data and recipes. Its single ProductBasepaintKS
 * reference sits beside collections of multi-KS rows for the base paint and its colorants.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class ProductBasepaint
    {
        public int ProductBasepaintId { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Every numeric setting here is nullable, so a missing value stays distinct from zero and
        /// callers must check HasValue before use.
        /// </summary>
        public Nullable<double> Density { get; set; }
        /// <summary>
        /// MinColorantPercentage and MaxColorantPercentage hold a per-base-paint minimum and
        /// maximum; ProductBasepaintConstraint carries the same pair for each colorant.
        /// </summary>
        public Nullable<double> MinColorantPercentage { get; set; }
        public Nullable<double> MaxColorantPercentage { get; set; }
        public Nullable<double> BasepaintPercentage { get; set; }
        public Nullable<int> PriceLevel { get; set; }
        public Nullable<int> DispenseSpeedTypeId { get; set; }
        public Nullable<int> SapSefi { get; set; }
        public Nullable<double> MinLrv { get; set; }
        public Nullable<double> MinChroma { get; set; }
        public Nullable<int> MaxColorantsPerRecipe { get; set; }
        public Nullable<double> Penalty { get; set; }

        public virtual DispenseSpeedType DispenseSpeedType { get; set; }
        public virtual ICollection<ProductBasepaintCansize> ProductBasepaintCansizes { get; set; }
        public virtual ICollection<ProductBasepaintConstraint> ProductBasepaintConstraints { get; set; }
        public virtual ProductBasepaintKS ProductBasepaintKS { get; set; }
        public virtual ICollection<ProductBasepaintMultiKS> ProductBasepaintMultiKS { get; set; }
        public virtual Product Product { get; set; }
        public virtual ICollection<ProductColorantConstraint> ProductColorantConstraints { get; set; }
        public virtual ICollection<ProductColorantKS> ProductColorantKS { get; set; }
        public virtual ICollection<ProductColorantMultiKS> ProductColorantMultiKS { get; set; }
        public virtual ICollection<Recipe> Recipes { get; set; }
    }
}
