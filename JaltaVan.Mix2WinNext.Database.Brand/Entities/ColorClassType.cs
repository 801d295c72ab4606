/*
 * Names a kind of color class, with a required integer display order, and lists the color classes
 * of that kind.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorClassType
    {
        public int ColorClassTypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int DisplayOrder { get; set; }
        public virtual ICollection<ColorClass> ColorClasses { get; set; }
    }
}
