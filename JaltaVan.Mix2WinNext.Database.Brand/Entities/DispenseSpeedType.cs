/*
 * Lookup of dispense speed kinds with a name, short name and display order, referenced by base
 * paints through their optional DispenseSpeedTypeId.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class DispenseSpeedType
    {
        public int DispenseSpeedTypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ICollection<ProductBasepaint> ProductBasepaints { get; set; }
    }
}
