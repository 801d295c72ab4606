/*
 * Turns a Product into display text through ProductName, using the alternative name when the color
 * settings ask for it. Empty input gives null, a non-Product throws, and before the IoC container
 * is ready the Product itself is returned.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.UI.Shared.Converters;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Models.Product;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a product into its display name
    /// </summary>
    public class ProductNameValueConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString is called on any non-null input here, so an object whose ToString is empty
            // is treated as no value and gives null.
            if (value == DependencyProperty.UnsetValue || value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            if (!(value is Product product))
            {
                throw new InvalidOperationException(@"this value converter needs an instance of a Product.");
            }

            // Until IoC reports that it is initialized the settings service cannot be fetched, so
            // the Product object is returned as is.
            if (!IoC.IsInitialized)
            {
                return value;
            }

            // The alternative-name choice is read from the color settings on every conversion, not
            // cached.
            bool useAltName = IoC.Get<ISettingsService>().GetColorSettings().GetSettingAsBoolean(Settings.COLOROPTIONUSEALTERNATIVENAME);

            ProductName pn = new ProductName(product, useAltName);
            return pn.ToString(culture);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(@"Converting back to Product is not supported.");
        }
    }
}
