using System;

using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Base class of the converters: the conversions they share.
  /// </summary>
  public abstract class Converter
  {
    /// <summary>
    /// The colour calculations behind the conversions that hold no state.
    /// </summary>
    protected static readonly Calculator Calculator = new Calculator();

    /// <summary>
    /// Converts XYZ to RGB with an RGB model (matrix, divider and gamma); the channels are clipped to 0-255.
    /// </summary>
    /// <param name="xyz">The XYZ.</param>
    /// <param name="rgbCalculationModel">The rgb calculation model.</param>
    /// <returns>The RGB color.</returns>
    protected internal static RGB _getRGBFromXYZ(XYZ xyz, RGBCalculationModel rgbCalculationModel)
    {
      var M = rgbCalculationModel.RGBMatrix;
      // XYZ is scaled by the model's divider before the matrix is applied.
      var X = xyz.X / rgbCalculationModel.RGBDivider;
      var Y = xyz.Y / rgbCalculationModel.RGBDivider;
      var Z = xyz.Z / rgbCalculationModel.RGBDivider;

      double[] rgb =
      {
        X * M[0, 0] + Y * M[0, 1] + Z * M[0, 2],
        X * M[1, 0] + Y * M[1, 1] + Z * M[1, 2],
        X * M[2, 0] + Y * M[2, 1] + Z * M[2, 2]
      };

      var low = rgbCalculationModel.RGBEasyLow;
      for (int i = 0; i < 3; i++)
      {
        // Only models with a threshold get the gamma curve, with exponent 5/12 = 1/2.4. Linear
        // models keep the matrix result.
        if (low != null)
          rgb[i] = rgb[i] > low ? 1.055 * Math.Pow(rgb[i], 5.0 / 12.0) - 0.055 : 12.92 * rgb[i];
        // Adding 0.5 rounds half up for positive values. The clamp keeps the byte cast in range;
        // for example, -0.3 gives -76 and then 0.
        rgb[i] = Math.Max(0, Math.Min(255, (int)(rgb[i] * 255.0 + 0.5)));
      }

      return new RGB((byte)rgb[0], (byte)rgb[1], (byte)rgb[2]);
    }
  }
}
