using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a bool to a value, based on two input parameters
    /// </summary>
    /// <typeparam name="T">The type to convert to</typeparam>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class BoolToValueConverter<T> : BaseConverter, IValueConverter
    {
        /// <summary>
        /// Gets or sets the false value.
        /// </summary>
        /// <value>The false value.</value>
        public T FalseValue { get; set; }

        /// <summary>
        /// Gets or sets the true value.
        /// </summary>
        /// <value>The true value.</value>
        public T TrueValue { get; set; }

        /// <inheritdoc/>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is passed straight through so the binding falls back to its FallbackValue
            // instead of showing a converted value.
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            if (value == null)
            {
                // A null source counts as false.
                return this.FalseValue;
            }

            // Any non-null source that is not a bool throws an InvalidCastException here.
            return (bool)value ? this.TrueValue : this.FalseValue;
        }

        /// <inheritdoc/>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value equal to TrueValue maps back to true; anything else, including null,
            // gives false.
            return value != null ? value.Equals(TrueValue) : false;
        }
    }
}
