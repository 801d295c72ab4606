using System;

using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class LuvConverter [Regular class]
  /// </summary>
  public class LuvConverter : Converter, ILuvConverter
  {
    public XYZ GetXYZFromLuv(Luv luv, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16)
    {
      // Pure delegate. A null input returns null.
      return XYZFromLuv(luv, illuminant, observer, offset, step, count);
    }

    public XYZ GetXYZFromLuv(Luv luv, WhitePoint whitePoint)
    {
      return XYZFromLuv(luv, whitePoint);
    }

    /// <summary>
    /// XYZs from Luv.
    /// </summary>
    /// <param name="luv">The luv.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromLuv(
        Luv luv,
        EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
        EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree,
        int offset = 400,
        int step = 20,
        int count = 16)
    {
      if (luv == null)
        return null;

      // The null check above means a null input never reaches the weight-table lookup.
      WeightTableKey weightTableKey = new WeightTableKey(illuminant, observer, offset, step, count);
      WhitePoint whitePoint = WeightTableProvider.WeightTables[weightTableKey].WhitePoint;

      return XYZFromLuv(luv, whitePoint);
    }

    /// <summary>
    /// XYZs from Luv.
    /// </summary>
    /// <param name="luv">The luv.</param>
    /// <param name="whitePoint">The white point</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromLuv(
        Luv luv,
        WhitePoint whitePoint)
    {
      if (luv == null)
        return null;

      XYZ ret = new XYZ();

      // Above L = 8 the cube form applies. At or below it, Y = L·(3/29)³, the linear segment near
      // black.
      if (luv.CieL > 8.0)
      {
        ret.Y = (luv.CieL + 16.0) / 116.0;
        ret.Y *= ret.Y * ret.Y;
      }
      else
      {
        ret.Y = (3.0 / 29.0);
        ret.Y *= ret.Y * ret.Y;
        ret.Y *= (luv.CieL);
      }
      ret.Y *= whitePoint.Y0;


      // These are the white point's u′ and v′ chromaticities, which u and v are offset from.
      double deno = (whitePoint.X0 + 15.0 * whitePoint.Y0 + 3.0 * whitePoint.Z0);
      double uu = 4.0 * whitePoint.X0 / deno;
      double vv = 9.0 * whitePoint.Y0 / deno;
      // u and v divide by 13·L, so L ≤ 0 leaves X and Z at 0 while Y still follows from L.
      if (luv.CieL > 0)
      {
        double u = luv.Cieu / (13.0 * luv.CieL) + uu;
        double v = luv.Ciev / (13.0 * luv.CieL) + vv;

        // The denominator simplifies to -4v, so this equals 9·Y·u / (4·v).
        ret.X = -(9.0 * ret.Y * u) / ((u - 4.0) * v - u * v);
        ret.Z = (9.0 * ret.Y - 15 * v * ret.Y - v * ret.X) / (3.0 * v);
      }
      else
      {
        ret.X = 0.0;
        ret.Z = 0.0;
      }

      return ret;
    }
  }
}
