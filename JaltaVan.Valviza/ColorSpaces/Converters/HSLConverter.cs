using System;

using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert HSL to other ColorSpaces
  /// </summary>
  public class HSLConverter : Converter, IHSLConverter
  {
    public RGB GetRGBFromHSL(HSL hsl)
    {
      return RGBFromHSL(hsl);
    }

    /// <summary>
    /// Converts to RGB from an HSL (H, S and L from 0 to 1): the inverse of <see cref="RGBConverter.HSLFromRGB"/>.
    /// </summary>
    internal static RGB RGBFromHSL(HSL hsl)
    {
      if (hsl == null)
        return null;

      double R = hsl.L, G = hsl.L, B = hsl.L;
      // With zero saturation every channel equals L, which gives a grey.
      if (hsl.S != 0.0)
      {
        // q is the highest channel value and p the lowest. Both depend only on L and S.
        double q = hsl.L < 0.5 ? hsl.L * (1.0 + hsl.S) : hsl.L + hsl.S - hsl.L * hsl.S;
        double p = 2.0 * hsl.L - q;
        // The three channels read the hue a third of the circle apart.
        R = HueToRGB(p, q, hsl.H + 1.0 / 3.0);
        G = HueToRGB(p, q, hsl.H);
        B = HueToRGB(p, q, hsl.H - 1.0 / 3.0);
      }

      // Math.Round rounds halves to even, so 0.5 * 255 = 127.5 gives 128.
      return new RGB((byte)Math.Round(R * 255.0), (byte)Math.Round(G * 255.0), (byte)Math.Round(B * 255.0));
    }

    private static double HueToRGB(double p, double q, double t)
    {
      // t is wrapped only once. That is enough for H from 0 to 1 shifted by a third.
      if (t < 0.0)
        t += 1.0;
      if (t > 1.0)
        t -= 1.0;
      if (t < 1.0 / 6.0)
        return p + (q - p) * 6.0 * t;
      if (t < 0.5)
        return q;
      if (t < 2.0 / 3.0)
        return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
      return p;
    }
  }
}
