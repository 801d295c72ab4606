/*
 * Describes a color collection by name and short name, and links it to brands, products and the
 * colors placed in it.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorCollection
    {
        public int ColorCollectionId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }

        public virtual ICollection<BrandColorCollection> BrandColorCollections { get; set; }
        public virtual ICollection<ProductColorCollection> ProductColorCollections { get; set; }
        public virtual ICollection<ColorCollectionColor> ColorCollectionColors { get; set; }
        /// <summary>
        /// Both this and CompositeColorCollections1 hold CompositeColorCollection entries; nothing
        /// here distinguishes them except their names.
        /// </summary>
        public virtual ICollection<CompositeColorCollection> CompositeColorCollections { get; set; }
        public virtual ICollection<CompositeColorCollection> CompositeColorCollections1 { get; set; }
    }
}
