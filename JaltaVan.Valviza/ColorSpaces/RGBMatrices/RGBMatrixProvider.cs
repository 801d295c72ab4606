/*
 * Builds, once at type initialisation, an RGBCalculationModel for each value of
 * RGBCalculationMatrices. The enum's integer value is used as the index into the calculator's
 * matrix, inverse and divider tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.ColorCalculations;

namespace JaltaVan.Valviza.ColorSpaces.RGBMatrices
{
    /// <summary>
    /// Gives the RGB models by matrix, with the matrices of the colour calculations.
    /// </summary>
    public static class RGBMatrixProvider
    {
        public static IReadOnlyDictionary<EnumTypes.RGBCalculationMatrices, RGBCalculationModel> RGBMatrices { get; } =
            Enum.GetValues(typeof(EnumTypes.RGBCalculationMatrices)).Cast<EnumTypes.RGBCalculationMatrices>().ToDictionary(
                m => m,
                m =>
                {
                    var i = (int)m;
                    // Only indices inside _RGBEasyLow get gamma thresholds; for example, with two
                    // entries, values 0 and 1 are gamma models and value 2 is linear.
                    var gamma = i < Calculator._RGBEasyLow.Length;
                    // The encoded threshold is the same 0.04045 for every gamma model, whatever
                    // its linear threshold is.
                    return new RGBCalculationModel(
                        Calculator._RGBMatrix[i], Calculator._invRGBMatrix[i], Calculator._RGBDivider[i],
                        gamma ? Calculator._RGBEasyLow[i] : (double?)null, gamma ? 0.04045 : (double?)null);
                });
    }
}
