/*
 * Shows an element when the bound value is a Delivery with a non-null LeftOver, and collapses it
 * otherwise; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class CanUnmarkLeftOverToVisibilityConverter : HasValueBaseConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast and null-conditional turn both a null value and a non-Delivery value
            // into null, which gives Collapsed.
            return (value as Delivery)?.LeftOver != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Unable to convert a visibility back to it's original source.");
        }
    }
}
