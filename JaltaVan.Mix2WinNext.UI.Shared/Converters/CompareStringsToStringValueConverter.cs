using System;
using System.Globalization;
using System.Windows;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// A Converter that takes any value and compare it against a parameter (a string).
    /// </summary>
    public class CompareStringsToStringValueConverter : BoolToValueConverter<string>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            // A missing value or parameter is treated as a mismatch.
            if (value == null || parameter == null)
            {
                return this.FalseValue;
            }

            // Ordinal, case-sensitive comparison of both ToString results: 5 against "5" matches,
            // "a" against "A" does not.
            return base.Convert(value.ToString().Equals(parameter.ToString()), targetType, null, culture);
        }
    }
}
