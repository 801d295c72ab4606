/*
 * Builds a selected colour from a spectro measurement, a flattened collection colour or an order
 * delivery, funnelling each into one private constructor that copies ids, names, numbers, RGB and
 * Lab values onto the FoundColor base. Collection overloads also keep the source colour and its
 * collection; measured and delivery overloads set Origin to Measured.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Models
{
    public class SelectedColor : FoundColor
    {
        public SelectedColor()
        {
        }

        /// <summary>
        /// A measurement has no colour or collection, so id 0 and collection id -1 are passed; the
        /// Lab values stay null when LabD65_10 is null.
        /// </summary>
        public SelectedColor(SpectroMeasuredColor spectroMeasuredColor, string colorName, string collectionName)
            : this(0, -1, collectionName, colorName, null, null, spectroMeasuredColor.Rgb, spectroMeasuredColor.LabD65_10?.L, spectroMeasuredColor.LabD65_10?.A, spectroMeasuredColor.LabD65_10?.B)
        {
            Origin = ColorOrigin.Measured;   
        }

        public SelectedColor(FlattenedColorCollectionColor color)
            : this(color.ColorId, color.BrandColorCollectionBrandId, color.BrandColorCollectionName, color.ColorName, color.ColorNumberOne, color.ColorNumberTwo, color.Rgb, color.CieL, color.CieA, color.CieB)
        {
            Color = color;
            ColorCollection = color.BrandColorCollection;
            ColorCollectionColorId = color.ColorCollectionColorId;
        }

        public SelectedColor(OrderDeliveryCustomer delivery)
            : this(delivery.Delivery.ColorId, delivery.Delivery.ColorCollectionId, delivery.Delivery.ColorCollectionName, delivery.Delivery.ColorName, delivery.Delivery.ColorNumber1, delivery.Delivery.ColorNumber2, delivery.Delivery.Rgb, delivery.Delivery.CieL, delivery.Delivery.Ciea, delivery.Delivery.Cieb)
        {
            Origin = ColorOrigin.Measured;
        }

        /// <summary>
        /// Like the collection overload, but caller-supplied RGB and Lab values replace the
        /// colour's own.
        /// </summary>
        public SelectedColor(FlattenedColorCollectionColor color, string rgb, double? ciel, double? ciea, double? cieb)
            : this(color.ColorId, color.BrandColorCollectionBrandId, color.BrandColorCollectionName, color.ColorName, color.ColorNumberOne, color.ColorNumberTwo, rgb, ciel, ciea, cieb)
        {
            Color = color;
            ColorCollection = color.BrandColorCollection;
            ColorCollectionColorId = color.ColorCollectionColorId;
        }

        /// <summary>
        /// Four public constructors chain here; the members specific to each source are set
        /// afterwards in their own bodies.
        /// </summary>
        private SelectedColor(int colorId, int colorCollectionId, string collectionName, string colorName, string colorNumberOne, string colorNumberTwo, string rgb, double? cieL, double? ciea, double? cieb)
        {
            ColorId = colorId;
            CollectionId = colorCollectionId;
            ColorCollectionName = collectionName;
            ColorName = colorName;
            ColorNumberOne = colorNumberOne;
            ColorNumberTwo = colorNumberTwo;
            // RGB gains a leading "#", so "FF8800" becomes "#FF8800"; null, empty or whitespace
            // gives null rather than a lone "#".
            Rgb = !string.IsNullOrWhiteSpace(rgb) ? string.Concat("#", rgb) : null;
            CieL = cieL;
            Ciea = ciea;
            Cieb = cieb;
        }
    }
}
