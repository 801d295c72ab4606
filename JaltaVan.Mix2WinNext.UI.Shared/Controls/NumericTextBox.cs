/*
 * Keeps filtered text and a nullable double Value in step both ways: typed text is stripped to
 * digits, periods and commas and parsed into Value, while setting Value reformats Text in the
 * current culture through the overridable SetText.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    public class NumericTextBox : TextBox
    {
        private const string Period = ".";
        private const string Comma = ",";

        private bool _textChangeInProgress;

        [Category("Common Properties")]
        [Description("Gets or sets the numeric value of the NumericTextBox.")]
        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Minus signs, spaces and letters are removed, so only non-negative plain decimals can
            // be entered.
            Text = Filter(Text);
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
            }
            else
            {
                double newValue;

                // The flag skips text written by SetText. Value is only written when the parsed
                // number differs, so typing "2.50" after "2.5" keeps the typed text.
                if (!_textChangeInProgress
                    && Text.TryParseAsDouble(out newValue)
                    && !((double?)newValue).ApproximatelyEquals(Value))
                {
                    Value = newValue;
                }
            }

            base.OnTextChanged(e);
        }

        /// <summary>
        /// The callback doesn't run for the 0.0 default, so Text stays empty until Value is set or
        /// typed.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double?),
            typeof(NumericTextBox),
            new FrameworkPropertyMetadata(0.0, ValuePropertyChanged));

        private static void ValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var numericTextBox = sender as NumericTextBox;
            if (numericTextBox != null)
            {
                numericTextBox.SetText((double?)e.NewValue);
            }
        }

        protected virtual void SetText(double? newValue)
        {
            _textChangeInProgress = true;
            // Typing ".5" is reformatted with a leading zero, as in "0.5", so the caret moves one
            // place right to stay after the same character.
            var caretIndex = Text.StartsWith(Period) || Text.StartsWith(Comma) ? CaretIndex + 1 : CaretIndex;
            Text = newValue.HasValue ? newValue.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            CaretIndex = caretIndex;
            _textChangeInProgress = false;
        }

        private string Filter(string input)
        {
            return new Regex("[^\\d.,]").Replace(input, string.Empty);
        }
    }
}
