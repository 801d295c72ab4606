using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert CMY to other ColorSpaces
  /// </summary>
  public class CMYConverter : Converter, ICMYConverter
  {
    public CMYK GetCMYKFromCMY(CMY cmy)
    {
      return CMYKFromCMY(cmy);
    }

    public RGB GetRGBFromCMY(CMY cmy)
    {
      return RGBFromCMY(cmy);
    }

    /// <summary>
    /// Converts to CMYK from a CMY: the black is the smallest of C, M and Y.
    /// </summary>
    internal static CMYK CMYKFromCMY(CMY cmy)
    {
      if (cmy == null)
        return null;

      // The calculator fills this array through ref: C, M, Y and K in that order.
      double[] cmyk = new double[4];
      Calculator.GetCMYKFromCMY(cmy.Ordinals, ref cmyk);
      return new CMYK(cmyk);
    }

    /// <summary>
    /// Converts to RGB from a CMY.
    /// </summary>
    internal static RGB RGBFromCMY(CMY cmy)
    {
      if (cmy == null)
        return null;

      // The calculator fills red, green and blue as bytes through ref.
      byte[] rgb = new byte[3];
      Calculator.GetRGBFromCMY(cmy.Ordinals, ref rgb);
      return new RGB(rgb);
    }
  }
}
