/*
 * Holds a color's id, ready-mix and GCCR flags and an optional owner type, and gathers what is
 * attached to it: collection placements, product availability, reflectances, recipes, related
 * product colors and remarks. ColorCollectionColor reads its Rgb and CIE values from the first
 * ColorReflectances entry.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class Color
    {
        public int ColorId { get; set; }
        public bool IsReadymixColor { get; set; }
        public bool IsGccrColor { get; set; }
        public int? OwnerTypeId { get; set; }
        public virtual OwnerType OwnerType { get; set; }
        public virtual ICollection<ColorCollectionColor> ColorCollectionColors { get; set; }
        public virtual ICollection<ColorProductAvailability> ColorProductAvailability { get; set; }
        public virtual ICollection<ColorReflectance> ColorReflectances { get; set; }
        public virtual ICollection<Recipe> Recipes { get; set; }
        public virtual ICollection<RelatedProductColor> RelatedProductColors { get; set; }
        public virtual ICollection<Remark> Remarks { get; set; }
    }
}
