using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts values to a boolean that tells whether they are equal
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    [Localizability(System.Windows.LocalizationCategory.NeverLocalize)]
    public class EqualsToBooleanConverter : BaseConverter, IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Converts an array of values to a boolean that tells whether all values are equal.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// True if all values are equal, false if not.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only neighbours are compared, so an empty or single-value array gives true.
            for (int i = 0; i < values.Length - 1; i++)
            {
                if (values[i] is ValueType && values[i + 1] is ValueType)
                {
                    if (!object.Equals(values[i], values[i + 1]))
                    {
                        return false;
                    }
                }
                else if (!object.Equals(values[i], values[i + 1]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts back a boolean to an object array
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="targetTypes">The array with the types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// Never returns.
        /// </returns>
        /// <exception cref="System.NotSupportedException">Convert back is not supported.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Unable to convert a boolean to an array of instances");
        }

        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two nulls count as equal. A string parameter written in XAML never equals an int or
            // enum value unless it is given a typed value.
            if (value is ValueType && parameter is ValueType)
            {
                return object.Equals(value, parameter);
            }
            return object.Equals(value, parameter);
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                // The parameter is returned only if its runtime type is exactly the target type. A
                // boxed int against an int? target fails this test and yields null.
                if ((bool)value && parameter != null && parameter.GetType() == targetType)
                {
                    return parameter;
                }
                else if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null)
                {
                    return Activator.CreateInstance(targetType);
                }
                else
                {
                    return null;
                }
            }
            // Values that are not bool cannot be mapped back.
            throw new NotSupportedException();
        }
    }
}
