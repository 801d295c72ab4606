/*
 * Turns a color string into a Brush by way of Common.RgbColor and its ToBrush. Null and UnsetValue
 * pass through, a blank string gives the color built from (0, 0, 0, 255), and any non-string input
 * throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a string value into a rgb brush
    /// </summary>
    /// <remarks>
    /// Color values are in the format 'xxyyzz'
    /// </remarks>
    [ValueConversion(typeof(string), typeof(Brush))]
    public class RgbStringToBrushConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == System.Windows.DependencyProperty.UnsetValue)
            {
                return value;
            }

            string colorValue = value as string;
            if (colorValue != null)
            {
                if (string.IsNullOrWhiteSpace(colorValue))
                {
                    // Whitespace-only strings never reach the RgbColor string constructor; they
                    // get this fixed four-component color instead.
                    return new Common.RgbColor(0, 0, 0, 255).ToBrush();
                }
                return new Common.RgbColor(colorValue).ToBrush();
            }

            // A non-null value of any other type, such as a Color or a Brush, ends here.
            throw new ArgumentException("Expected an object of type String.");
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
