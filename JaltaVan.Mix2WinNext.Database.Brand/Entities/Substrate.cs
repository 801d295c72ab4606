/*
 * A named substrate with an optional Reflectance, which SpectroType rows refer to through their
 * nullable SubstrateId.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class Substrate
    {
        public int SubstrateId { get; set; }
        public Nullable<int> ReflectanceId { get; set; }
        public string Name { get; set; }

        public virtual ICollection<SpectroType> SpectroTypes { get; set; }
        public virtual Reflectance Reflectance { get; set; }
    }
}
