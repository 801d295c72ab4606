/*
 * A named spectro type with an optional substrate. It separates the multi-KS data rows for base
 * paints and colorants, and is linked to tinting systems through TintingSystemSpectroType.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class SpectroType
    {
        public int SpectroTypeId { get; set; }
        public string Name { get; set; }
        public Nullable<int> SubstrateId { get; set; }

        public virtual Substrate Substrate { get; set; }
        public virtual ICollection<ProductBasepaintMultiKS> ProductBasepaintMultiKS { get; set; }
        public virtual ICollection<ProductColorantMultiKS> ProductColorantMultiKS { get; set; }
        public virtual ICollection<TintingSystemSpectroType> TintingSystemSpectroTypes { get; set; }
    }
}
