using System;

using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class RGBConverter [Regular class]
  /// </summary>
  public class RGBConverter : Converter, IRGBConverter
  {
    /// <summary>
    /// Gets the CMY from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <returns>The CMY color.</returns>
    public CMY GetCMYFromRGB(RGB rgb)
    {
      // Pure delegate. A null input returns null.
      return CMYFromRGB(rgb);
    }

    /// <summary>
    /// Gets the XYZ from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="rgbCalculationMatrix">The rgb calculation matrix.</param>
    /// <returns>The XYZ color.</returns>
    public XYZ GetXYZFromRGB(RGB rgb, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      return XYZFromRGB(rgb, rgbCalculationMatrix);
    }


    /// <summary>
    /// Gets the XYZ from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="rgbCalculationModel">The rgb calculation matrix.</param>
    /// <returns>The XYZ color.</returns>
    public XYZ GetXYZFromRGB(RGB rgb, RGBCalculationModel rgbCalculationModel)
    {
      return XYZFromRGB(rgb, rgbCalculationModel);
    }


    /// <summary>
    /// Gets the A R G B from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="opacity">The opacity.</param>
    /// <returns>The ARGB color.</returns>
    public ARGB GetARGBFromRGB(RGB rgb, byte opacity = 255)
    {
      return ARGBFromRGB(rgb, opacity);
    }

    /// <summary>
    /// Gets the H S L from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <returns>The HSL color.</returns>
    public HSL GetHSLFromRGB(RGB rgb)
    {
      return HSLFromRGB(rgb);
    }






    /// <summary>
    /// Converts to CMY from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <returns>The CMY color.</returns>
    internal static CMY CMYFromRGB(
        RGB rgb)
    {
      if (rgb == null)
        return null;

      // Channels map to 0..1 with inversion. Example: Red = 255 gives C = 0, and Red = 0 gives C =
      // 1.
      return new CMY
      {
        C = 1 - rgb.Red / 255.0,
        M = 1 - rgb.Green / 255.0,
        Y = 1 - rgb.Blue / 255.0
      };
    }

    /// <summary>
    /// Converts to XYZ from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="rgbCalculationMatrix">The rgb calculation matrix.</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromRGB(
        RGB rgb,
        EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      if (rgb == null)
        return null;

      // Get the calculation model
      RGBCalculationModel rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];

      return XYZFromRGB(rgb, rgbCalculationModel);
    }

    /// <summary>
    /// Converts to XYZ from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="rgbCalculationModel">The rgb calculation matrix.</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromRGB(
        RGB rgb,
        RGBCalculationModel rgbCalculationModel)
    {
      if (rgb == null)
        return null;

      // Fiddle
      var R = rgb.Red / 255.0;
      var G = rgb.Green / 255.0;
      var B = rgb.Blue / 255.0;

      // a little quirky, but need to get the constants
      var igh = rgbCalculationModel.RGBEasyHigh;
      var MI = rgbCalculationModel.InvertedRGBMatrix;
      var divider = rgbCalculationModel.RGBDivider;

      if (igh != null)
      {
        // Channels above igh use the 2.4 power curve and the rest use the linear segment divided
        // by 12.92. Each channel is decided independently.
        if (R > igh)
          R = Math.Pow((R + 0.055) / 1.055, 2.4);
        else
          R /= 12.92;

        if (G > igh)
          G = Math.Pow((G + 0.055) / 1.055, 2.4);
        else
          G /= 12.92;

        if (B > igh)
          B = Math.Pow((B + 0.055) / 1.055, 2.4);
        else
          B /= 12.92;
      }

      // The divider scales the 0..1 linear values to the range the matrix expects.
      R *= divider;
      G *= divider;
      B *= divider;

      // Return the XYZ
      return new XYZ
      {
        X = R * MI[0, 0] + G * MI[0, 1] + B * MI[0, 2],
        Y = R * MI[1, 0] + G * MI[1, 1] + B * MI[1, 2],
        Z = R * MI[2, 0] + G * MI[2, 1] + B * MI[2, 2],
      };
    }

    /// <summary>
    /// Converts to A R G B from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <param name="opacity">The opacity.</param>
    /// <returns>The ARGB color.</returns>
    internal static ARGB ARGBFromRGB(RGB rgb, byte opacity = 255)
    {
      // A null input returns null. The default opacity of 255 is fully opaque.
      return rgb != null ? new ARGB(rgb, opacity) : null;
    }

    /// <summary>
    /// Converts to HSL from a RGB.
    /// </summary>
    /// <param name="rgb">The rgb.</param>
    /// <returns>The HSL color.</returns>
    internal static HSL HSLFromRGB(
        RGB rgb)
    {
      if (rgb == null)
        return null;

      double R = rgb.Red / 255.0;
      double G = rgb.Green / 255.0;
      double B = rgb.Blue / 255.0;
      // On ties for the maximum, the later channel wins, which only matters for the hue branch
      // below.
      double max = R > G && R > B ? R : (G > B ? G : B);
      double min = R < G && R < B ? R : (G < B ? G : B);

      HSL hsl = new HSL();
      hsl.L = (max + min) / 2.0;

      // Greys have no hue or saturation, so both are set to 0 and H and S would otherwise divide
      // by zero.
      if (max == min)
        hsl.H = hsl.S = 0.0;
      else
      {
        double diff = max - min;
        // Lightness above 0.5 uses the 2 − max − min denominator. Example: pure red (255, 0, 0)
        // gives L = 0.5, S = 1 and H = 0.
        hsl.S = hsl.L > 0.5 ? diff / (2.0 - max - min) : diff / (max + min);

        // Adding 6 when R is the maximum and G < B keeps H non-negative before the division by 6.
        if (R > G && R > B)
          hsl.H = (G - B) / diff + (G < B ? 6.0 : 0.0);
        else if (G > B)
          hsl.H = (B - R) / diff + 2.0;
        else
          hsl.H = (R - G) / diff + 4.0;

        // H ends in [0, 1), not degrees.
        hsl.H /= 6.0;
      }

      return hsl;

    }
  }
}
