/*
 * Formats a number as a shot value, rounded to AppSettings.ShotNumberOfDigits decimals and then
 * passed through RoundToShotFraction, and printed in the current culture. The input text is parsed
 * with the invariant culture, so "1.5" reads as 1.5.
 */
using JaltaVan.Mix2WinNext.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    public class ShotFormatConverter : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dblValue;
            if (double.TryParse(System.Convert.ToString(value), NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                out dblValue))
            {
                // Zero and negative numbers display as empty text, while input that does not parse
                // is returned unchanged.
                if (dblValue > 0)
                {
                    double shotvalue =
                        Math.Round(dblValue, AppSettings.ShotNumberOfDigits, MidpointRounding.AwayFromZero)
                            .RoundToShotFraction();
                    return shotvalue.ToString("F" + AppSettings.ShotNumberOfDigits.ToString(),
                        CultureInfo.CurrentCulture) + "";
                }
                return string.Empty;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
