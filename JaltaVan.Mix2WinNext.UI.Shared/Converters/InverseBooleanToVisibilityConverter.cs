/*
 * Maps a bool to Visibility with the sense reversed: true gives Collapsed, while false, null or
 * any non-bool gives Visible. ConvertBack turns Collapsed into true and anything else into false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Convert from boolean to visibility and vice versa.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    [ValueConversion(typeof(bool), typeof(Visibility))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public sealed class InverseBooleanToVisibilityConverter : BaseConverter, IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            // Starts as false so null and non-bool inputs fall through to Visible.
            bool booleanValue = false;
            if (value != null)
            {
                if (value is bool)
                {
                    booleanValue = (bool)value;
                }
                else if (value is bool?)
                {
                    booleanValue = ((bool?)value).GetValueOrDefault();
                }
            }

            return booleanValue ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return value;
            }

            // Hidden counts as false here, the same as Visible, because only Collapsed maps back
            // to true.
            return (value is Visibility && (Visibility)value == Visibility.Collapsed);
        }
    }
}
