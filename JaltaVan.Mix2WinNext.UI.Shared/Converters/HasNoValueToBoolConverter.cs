using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a value to bool, based on whether the object has a value.
    /// </summary>
    /// <remarks>
    /// true if the value has no value.
    /// </remarks>
    /// <seealso cref="JaltaVan.Mix2WinNext.UI.Shared.Converters.HasValueBaseConverter" />
    [ValueConversion(typeof(object), typeof(Visibility))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public sealed class HasNoValueToBoolConverter : HasValueBaseConverter
    {
        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue passes through so the binding can use its fallback.
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            // True for null, zero, blank strings and empty collections, following HasValue.
            return !HasValue(value);
        }

        /// <inheritdoc/>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, because many different sources map to the same bool.
            throw new NotSupportedException(@"Unable to convert a boolean back to it's original source.");
        }
    }
}
