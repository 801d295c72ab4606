/*
 * Groups colors into a class of a given ColorClassType, with per-language names in ColorClassNames
 * and members reached through ColorCollectionColors.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorClass
    {
        public int ColorClassId { get; set; }
        public int ColorClassTypeId { get; set; }
        public virtual ColorClassType ColorClassType { get; set; }
        public virtual ICollection<ColorClassName> ColorClassNames { get; set; }
        public virtual ICollection<ColorCollectionColor> ColorCollectionColors { get; set; }
    }
}
