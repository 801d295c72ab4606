/*
 * A tinting system with its unit, shot size and optional criteria set, and the products,
 * colorants, can sizes, spectro types and color reflectances defined within it.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class TintingSystem
    {
        public int TintingSystemId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int UnitId { get; set; }
        public int ShotsizeId { get; set; }
        /// <summary>
        /// Nullable, so a tinting system may have no CriteriaSet; base-paint KS rows can name their
        /// own.
        /// </summary>
        public Nullable<int> CriteriaSetId { get; set; }

        public virtual ICollection<ColorReflectance> ColorReflectances { get; set; }
        public virtual CriteriaSet CriteriaSet { get; set; }
        public virtual ICollection<Product> Products { get; set; }
        public virtual ICollection<TintingSystemCansize> TintingSystemCansizes { get; set; }
        public virtual ICollection<TintingSystemColorant> TintingSystemColorants { get; set; }
        public virtual ICollection<TintingSystemSpectroType> TintingSystemSpectroTypes { get; set; }
        public virtual Unit Unit { get; set; }
        public virtual Shotsize Shotsize { get; set; }
    }
}
