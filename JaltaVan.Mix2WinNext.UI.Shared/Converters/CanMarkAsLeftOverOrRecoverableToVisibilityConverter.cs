/*
 * Shows an element only when the bound value is a Delivery whose Recoverable and LeftOver are both
 * null, and collapses it otherwise; converting back is not supported.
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
    public class CanMarkAsLeftOverOrRecoverableToVisibilityConverter : HasValueBaseConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-Delivery value fails the pattern match and yields Collapsed, as does a
            // delivery already marked either way.
            return value is Delivery delivery && delivery.Recoverable == null && delivery.LeftOver == null
                       ? Visibility.Visible
                       : Visibility.Collapsed;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Unable to convert a visibility back to it's original source.");
        }
    }
}
