/*
 * Places one color in one color collection, with optional page, row and column positions and
 * names, a barcode and a display location. Read-only properties turn related rows into plain
 * values. Names come from GetName, matched on display order and name type. Color values come from
 * the first ColorReflectances entry of Color, so they are null unless Color and its reflectances
 * are loaded.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorCollectionColor
    {
        public ColorCollectionColor()
        {

        }
        public int ColorCollectionColorId { get; set; }
        public int ColorCollectionId { get; set; }
        public int ColorId { get; set; }
        public int? PageNr { get; set; }
        public int? RowNr { get; set; }
        public int? ColumnNr { get; set; }
        public string Barcode { get; set; }
        public string PageName { get; set; }
        public string RowName { get; set; }
        public string ColumnName { get; set; }
        public string DisplayLocation { get; set; }
        public virtual ICollection<ColorCollectionColorName> ColorCollectionColorNames { get; set; }
        public virtual ColorCollection ColorCollection { get; set; }
        public virtual Color Color { get; set; }
        public virtual ICollection<RelatedProductColor> RelatedProductColors { get; set; }
        public virtual ICollection<ColorClass> ColorClasses { get; set; }
        public virtual ICollection<ColorScheme> ColorSchemes { get; set; }

        /// <summary>
        /// Uses the name entry with display order 1 and name type 1; the result is empty when no
        /// entry matches.
        /// </summary>
        public string ColorName1
        {
            get
            {
                return GetName(1, 1);
            }
        }

        /// <summary>
        /// Uses display order 1 and name type 2, so it shares its name type with ColorNumber2 and
        /// differs from it only in display order.
        /// </summary>
        public string ColorNumber1
        {
            get
            {
                return GetName(1, 2);
            }
        }

        public string ColorNumber2
        {
            get
            {
                return GetName(2, 2);
            }
        }

        /// <summary>
        /// Takes whichever reflectance the collection enumerates first, with no sorting; the result
        /// is null when Color or its ColorReflectances is null or the collection is empty.
        /// </summary>
        private ColorReflectance ColorReflectance
        {
            get
            {
                var orderedColorReflectances = this.Color?.ColorReflectances;
                return orderedColorReflectances?.FirstOrDefault();
            }
        }

        public string Rgb
        {
            get
            {
                return this.ColorReflectance?.Reflectance?.Rgb;
            }
        }

        public string Acc
        {
            get
            {
                return this.ColorReflectance?.Reflectance?.Rgb;
            }
        }

        public double? CieL
        {
            get
            {
                return this.ColorReflectance?.Reflectance?.CieL;
            }
        }

        /// <summary>
        /// Reads the Ciea member of the reflectance; CieB reads Cieb in the same way.
        /// </summary>
        public double? CieA
        {
            get
            {
                return this.ColorReflectance?.Reflectance?.Ciea;
            }
        }

        public double? CieB
        {
            get
            {
                return this.ColorReflectance?.Reflectance?.Cieb;
            }
        }

        /// <summary>
        /// Gets the name for color name.
        /// </summary>
        /// <param name="displayOrder">The display order.</param>
        /// <param name="colorNameTypeID">The color name type identifier.</param>
        /// <returns>Requested color name or empty string, when no color name exist for the given display order and color name type identifier</returns>
        private string GetName(int displayOrder, int colorNameTypeID)
        {
            string name = string.Empty;

                // A null or empty name collection skips the search, so the empty default is
                // returned.
                if (ColorCollectionColorNames != null && ColorCollectionColorNames.Any())
                {
                    // Only the first entry matching both keys counts, in enumeration order:
                    // entries (order 2, type 2, B) and (order 2, type 2, C) give B for GetName(2,
                    // 2). A match whose Name is null returns null rather than the empty default.
                    ColorCollectionColorName colorName = ColorCollectionColorNames.FirstOrDefault(cccn => cccn.DisplayOrder == displayOrder && cccn.ColorNameTypeId == colorNameTypeID);
                    if (colorName != null)
                    {
                        name = colorName.Name;
                    }
                }

            return name;
        }
    }
}
