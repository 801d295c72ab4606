/*
 * A named set of criteria whose content is kept as text in Data, and which base-paint KS rows and
 * tinting systems refer to.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class CriteriaSet
    {
        public int CriteriaSetId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// The content is one opaque string; nothing in this class reads or validates it.
        /// </summary>
        public string Data { get; set; }

        public virtual ICollection<ProductBasepaintKS> ProductBasepaintKS { get; set; }
        public virtual ICollection<ProductBasepaintMultiKS> ProductBasepaintMultiKS { get; set; }
        public virtual ICollection<TintingSystem> TintingSystems { get; set; }
    }
}
