/*
 * Stores K/S data for one base paint as a single Data string, distinguished by SpectroTypeId and
 * the integer ReflectionType, with an optional criteria set.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class ProductBasepaintMultiKS
    {
        public int ProductBasepaintId { get; set; }
        public int SpectroTypeId { get; set; }
        public int ReflectionType { get; set; }
        public Nullable<int> CriteriaSetId { get; set; }
        public string Data { get; set; }

        public virtual CriteriaSet CriteriaSet { get; set; }
        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual SpectroType SpectroType { get; set; }
    }
}
