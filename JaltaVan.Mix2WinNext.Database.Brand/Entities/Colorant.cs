/*
 * Holds a colorant's optional density and its Rgb as an int, and links it to the brands and
 * tinting systems that carry it.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class Colorant
    {
        public int ColorantId { get; set; }
        public double? Density { get; set; }
        public int Rgb { get; set; }

        public virtual ICollection<BrandColorant> BrandColorants { get; set; }
        public virtual ICollection<TintingSystemColorant> TintingSystemColorants { get; set; }
    }
}
