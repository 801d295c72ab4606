using JaltaVan.Valviza.MixManIII.Calculations.Models;

namespace JaltaVan.Valviza.MixManIII.Calculations
{
    /// <summary>
    /// Converts amounts between units and numbers of shots between shot sizes; the density (kg/l) joins volume and mass.
    /// </summary>
    public static class UnitConverter
    {
        public static double ConvertNumberOfShots(double shots, double? density, ShotsizeModel from, ShotsizeModel to)
        {
            // For example, 4 shots of 2 units become 8 units, which are converted and then divided
            // by the target shot amount.
            return ConvertAmount(shots * from.Amount, density, from.Unit, to.Unit) / to.Amount;
        }

        public static double ConvertAmount(double amount, double? density, UnitModel from, UnitModel to)
        {
            var baseAmount = amount * from.ConversionFactor;
            // Density is read only when converting between volume and mass; there a null density
            // throws InvalidOperationException. A zero density, ConversionFactor or shot amount
            // gives infinity or NaN.
            if (from.IsVolume && !to.IsVolume)
            {
                baseAmount *= density.Value;
            }
            else if (!from.IsVolume && to.IsVolume)
            {
                baseAmount /= density.Value;
            }

            return baseAmount / to.ConversionFactor;
        }
    }
}
