using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert CMYK to other ColorSpaces
  /// </summary>
  public class CMYKConverter : Converter, ICMYKConverter
  {
    public CMY GetCMYFromCMYK(CMYK cmyk)
    {
      return CMYFromCMYK(cmyk);
    }

    /// <summary>
    /// Converts to CMY from a CMYK.
    /// </summary>
    internal static CMY CMYFromCMYK(CMYK cmyk)
    {
      if (cmyk == null)
        return null;

      // The calculator fills C, M and Y into this array through ref.
      double[] cmy = new double[3];
      Calculator.GetCMYFromCMYK(cmyk.Ordinals, ref cmy);
      return new CMY(cmy);
    }
  }
}
