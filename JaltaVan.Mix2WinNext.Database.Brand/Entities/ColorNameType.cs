/*
 * Holds one named kind of color name, with a short name and a display order, and the
 * ColorCollectionColorName rows that refer to it by ColorNameTypeId.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class ColorNameType
    {
        public int ColorNameTypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int DisplayOrder { get; set; }
        public virtual ICollection<ColorCollectionColorName> ColorCollectionColorNames { get; set; }
    }
}
