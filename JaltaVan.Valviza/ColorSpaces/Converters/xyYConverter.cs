using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{

  /// <summary>
  /// Class xyYConverter [Regular class]
  /// </summary>
  public class xyYConverter : Converter, IxyYConverter
  {


    public XYZ GetXYZFromxyY(xyY xyY)
    {
      return XYZFromxyY(xyY);
    }

    /// <summary>
    /// XYZs from xyY.
    /// </summary>
    /// <param name="xyY">The xyY.</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromxyY(
        xyY xyY)
    {
      if (xyY == null)
        return null;

      // When y = 0, X and Z are set to 0 instead of dividing by zero, and Y passes through. This
      // mirrors the zero-sum case in xyYFromXYZ.
      return new XYZ
      {
        X = xyY.y != 0.0 ? xyY.x * xyY.Y / xyY.y : 0.0,

        Y = xyY.Y,

        Z = xyY.y != 0.0 ? (1.0 - xyY.x - xyY.y) * xyY.Y / xyY.y : 0.0
      };
    }
  }
}
