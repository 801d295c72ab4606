/*
 * Returns whatever Common.RgbColor.ToContrastColor gives for a color string, with a black
 * SolidColorBrush as the default for null or blank input. UnsetValue passes through and any
 * non-string input throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a string value into a contrast color
    /// </summary>
    /// <remarks>
    /// Color values are in the format 'xxyyzz'
    /// </remarks>
    [ValueConversion(typeof(string), typeof(Brush))]
    public class RgbStringToContrastColorValueConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == System.Windows.DependencyProperty.UnsetValue)
            {
                return value;
            }

            // Unlike RgbStringToBrushConverter, null is not passed through but becomes black, so a
            // null source still yields a brush.
            if (value == null)
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

            string colorValue = value as string;
            if (colorValue != null)
            {
                if (string.IsNullOrWhiteSpace(colorValue))
                {
                    return new SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                return new Common.RgbColor(colorValue).ToContrastColor();
            }

            // A non-null object of any other type, even a Color, ends in this exception.
            throw new ArgumentException("Expected an object of type String.");
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
