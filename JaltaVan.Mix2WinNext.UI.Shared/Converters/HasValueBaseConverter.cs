using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Base converter for classes that must convert to visibility, based on whether the object has a value
    /// </summary>
    public abstract class HasValueBaseConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <inheritdoc/>
        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Checks if a given object has a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if the value has value, false if not</returns>
        protected static bool HasValue(object value)
        {
            // Numeric zero counts as no value; each boxed type needs its own check, since a boxed
            // int does not match "is double".
            if (value is int intValue)
            {
                return intValue != 0;
            }

            if (value is double doubleValue)
            {
                // Values within 1e-7 of zero count as zero, so rounding noise such as 1e-9 reads
                // as empty; NaN also counts as empty.
                return Math.Abs(doubleValue) > 0.0000001 && !double.IsNaN(doubleValue);
            }

            if (value is decimal decimalValue)
            {
                return decimalValue != 0.0M;
            }

            if (value is float flotValue)
            {
                return Math.Abs(flotValue) > 0.0000001;
            }

            if (value is long longValue)
            {
                return longValue != 0;
            }

            if (value is short shortValue)
            {
                return shortValue != 0;
            }

            // Checked before IEnumerable, since a string is a sequence of chars and "  " would
            // otherwise count as a value.
            if (value is string stringValue)
            {
                return !string.IsNullOrWhiteSpace(stringValue);
            }

            if (value is IEnumerable enumValue)
            {
                // Only the first element is fetched to decide.
                return enumValue.Cast<object>().Any();
            }

            // Any other non-null object counts as a value, including false and numeric types not
            // listed above, such as a zero byte.
            return value != null;
        }
    }
}
