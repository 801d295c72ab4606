/*
 * Turns a boolean binding value into a background brush: anything other than true gets a faint red
 * tint, while true and an unset value stay transparent.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class BooleanToErrorBrushConvertor : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return Brushes.Transparent;
            }

            // Null, non-boolean values and false all land in this branch, so only an actual true
            // avoids the tint.
            if (!((value is bool) && (bool) value))
            {
                return new SolidColorBrush(Color.FromArgb(20, 255, 0, 0));
            }

            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
