/*
 * Rounds positive values to the configured shot digit count and shot fraction before the base box
 * formats them.
 */
using JaltaVan.Mix2WinNext.Common;
using System;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    public class ShotNumericTextBox : NumericTextBox
    {
        protected override void SetText(double? newValue)
        {
            const double ZeroValue = 0.00000000d;

            // Null, zero and negative values fail this test and pass through unrounded.
            if (newValue > ZeroValue)
            {
                newValue = Math.Round(newValue.Value, AppSettings.ShotNumberOfDigits, MidpointRounding.AwayFromZero)
                                            .RoundToShotFraction();
            }

            base.SetText(newValue);
        }
    }
}
