/*
 * Negates a bool in both binding directions, so a true source shows as false and a false target
 * writes back as true. Convert and ConvertBack take the same path: pass UnsetValue through, turn
 * the input into a nullable bool with GetBool, then return the negation, or the original value
 * when GetBool yields null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts from an bool value to the invert bool value
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    [ValueConversion(typeof(bool), typeof(bool))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class InverseBooleanConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is handed back untouched so the binding behaves as if the converter
            // produced no value, instead of trying to negate it.
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            bool? booleanValue = GetBool(value);

            // A null input makes GetBool return null, and the value is returned as is, so null
            // stays null rather than becoming true.
            return booleanValue == null ? value : !booleanValue.Value;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            bool? booleanValue = GetBool(value);

            // Negation is its own inverse, so writing back repeats the exact steps of Convert.
            return booleanValue == null ? value : !booleanValue.Value;
        }

        /// <summary>
        /// Returns the bool representation of an object
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A bool? represening the object.</returns>
        private bool? GetBool(object value)
        {
            bool? booleanValue = null;
            if (value != null)
            {
                if (value is bool)
                {
                    booleanValue = (bool)value;
                }
                else if (value is bool?)
                {
                    booleanValue = ((bool?)value).GetValueOrDefault() ? true : false;
                }
                else
                {
                    // Any non-null input that is not a bool throws here, so binding this converter
                    // to a string or number fails at conversion time.
                    throw new InvalidOperationException("The target must be of type boolean");
                }
            }

            return booleanValue;
        }
    }
}
