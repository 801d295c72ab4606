/*
 * Models a color found by a lookup: collection and color ids, names, RGB text, family, sensation
 * and optional CIE Lab values. Subclasses record its source through the protected Origin setter,
 * and a reflectance is either supplied directly or picked by GetReflectance from the underlying
 * color's per-tinting-system reflectances.
 */
using JaltaVan.Valviza.ColorClasses.Models;
using JaltaVan.Valviza.ColorSpaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.Linq;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.Models.Shared.Colors
{
    public enum ColorOrigin
    {
        Local,
        Online,
        BrandBasedColor,
        Measured,
        Remote
    }

    public abstract class FoundColor
    {
        /// <summary>
        /// Gets or Sets the ColorCollectionColor.Id
        /// </summary>
        public int ColorCollectionColorId { get; set; }

        /// <summary>
        /// Gets or Sets the ColorCollection.Id
        /// </summary>
        public int CollectionId { get; set; }

        /// <summary>
        /// Gets or Sets the ColorCollection.Name
        /// </summary>
        public string ColorCollectionName { get; set; }

        /// <summary>
        /// Gets or Sets the Color.Id
        /// </summary>
        public int ColorId { get; set; }

        public string ColorName { get; set; }
        public string ColorNumberOne { get; set; }
        public string ColorNumberTwo { get; set; }
        public string Rgb { get; set; }

        public ColorFamily ColorFamily { get; set; }
        public ColorSensation ColorSensation { get; set; }

        public double? CieL { get; set; }
        public double? Ciea { get; set; }
        public double? Cieb { get; set; }

        public BrandColorCollection ColorCollection { get; set; }
        public FlattenedColorCollectionColor Color { get; set; }

        public bool IsLocalColor => Origin == ColorOrigin.Local;

        /// <summary>
        /// A set Reflectance wins; otherwise the lookup needs a tinting system id and a non-empty
        /// reflectance list on Color, and anything else returns null.
        /// </summary>
        public Reflectance GetReflectance(int? tintingSystemId)
        {
            if (Reflectance != null)
            {
                return Reflectance;
            }

            if (Reflectance == null && tintingSystemId != null &&
                ((ColorCollectionColor)Color)?.Color?.ColorReflectances?.Any() == true)
            {
                // Takes the first entry whose TintingSystemId matches, so id 3 against entries for
                // 1 and 2 yields null.
                return
                    ((ColorCollectionColor)Color).Color.ColorReflectances.FirstOrDefault(e => e.TintingSystemId == tintingSystemId.Value)?
                        .Reflectance;
            }

            return null;
        }

        public bool HasLabValues
        {
            get
            {
                // One missing component, for example Ciea being null, gives false.
                return CieL.HasValue && Ciea.HasValue && Cieb.HasValue;
            }
        }

        public int? OwnerTypeId { get; set; }

        public string CustomerComments { get; set; }

        /// <summary>
        /// Read only by IsLocalColor; if a subclass never sets it, it stays at the default Local,
        /// so IsLocalColor is true.
        /// </summary>
        protected ColorOrigin Origin { private get; set; }

        /// <summary>
        /// Callers can only set it; GetReflectance reads it back.
        /// </summary>
        public Reflectance Reflectance { private get; set; }
    }
}
