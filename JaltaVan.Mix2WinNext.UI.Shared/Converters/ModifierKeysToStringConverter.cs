/*
 * Turns a ModifierKeys flag set into text such as Ctrl+Shift and parses such text back. Convert
 * joins the names that GetModifierText yields with '+'; ConvertBack splits on '+', maps each part
 * through ParseModifierKey and ORs the results into one flag set. Inputs of the wrong type pass
 * through unchanged in both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts a modifierKeys value to a string.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(ModifierKeys), typeof(string))]
    public class ModifierKeysToStringConverter : BaseConverter, System.Windows.Data.IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is ModifierKeys))
            {
                return value;
            }

            var modifierKeys = (ModifierKeys)value;

            // Example: Control|Shift yields Ctrl then Shift, giving "Ctrl+Shift";
            // ModifierKeys.None yields nothing and gives an empty string.
            return string.Join("+", GetModifierText(modifierKeys));
        }

        /// <summary>
        /// Names always come out in the fixed order Ctrl, Alt, Shift, Windows, whatever order the
        /// flags were combined in.
        /// </summary>
        private IEnumerable<string> GetModifierText(ModifierKeys modifierKeys)
        {
            if (modifierKeys.HasFlag(ModifierKeys.Control))
            {
                yield return "Ctrl";
            }

            if (modifierKeys.HasFlag(ModifierKeys.Alt))
            {
                yield return "Alt";
            }

            if (modifierKeys.HasFlag(ModifierKeys.Shift))
            {
                yield return "Shift";
            }

            if (modifierKeys.HasFlag(ModifierKeys.Windows))
            {
                yield return "Windows";
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is string))
            {
                return value;
            }

            // RemoveEmptyEntries drops the blanks in input like "Ctrl++Alt" or a trailing '+'; an
            // empty string gives no parts and so ModifierKeys.None.
            string[] keys = ((string)value).Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries);

            ModifierKeys modifierKey = ModifierKeys.None;
            foreach (var key in keys)
            {
                modifierKey |= ParseModifierKey(key.Trim());
            }

            return modifierKey;
        }

        private ModifierKeys ParseModifierKey(string key)
        {
            switch (key.ToLower())
            {
                case "ctrl":
                    return ModifierKeys.Control;
                case "alt":
                    return ModifierKeys.Alt;
                case "shift":
                    return ModifierKeys.Shift;
                case "windows":
                    return ModifierKeys.Windows;
            }

            // Other text falls back to Enum.Parse, which is case-sensitive here, so "Control"
            // parses but "control" or an unknown name throws.
            return (ModifierKeys)Enum.Parse(typeof(ModifierKeys), key);
        }
    }
}
