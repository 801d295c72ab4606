/*
 * Returns Visible when the bound value's text equals one of the pipe-separated names in the
 * converter parameter, and Collapsed otherwise. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.UI.Shared.Converters;

namespace JaltaVan.Mix2WinNext.Setup.UI.Converters
{
    public class StateMachineToVisibilityConverter : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString() ?? string.Empty;
            if (parameter != null)
            {
                // The match is exact and case-sensitive: with the parameter "A|B", the value A
                // gives Visible and the value a gives Collapsed.
                return parameter.ToString().Split('|').Contains(text) ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
