using System;

using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class XYZConverter [Regular class]
  /// </summary>
  public class XYZConverter : Converter, IXYZConverter
  {
    public Lab GetLabFromXYZ(XYZ xyz, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16)
    {
      // Pure delegate. A null input returns null.
      return LabFromXYZ(xyz, illuminant, observer, offset, step, count);
    }

    public Lab GetLabFromXYZ(XYZ xyz, WhitePoint whitePoint)
    {
      return LabFromXYZ(xyz, whitePoint);
    }

    public Luv GetLuvFromXYZ(XYZ xyz, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16)
    {
      // Pure delegate. A null input returns null.
      return LuvFromXYZ(xyz, illuminant, observer, offset, step, count);
    }

    public Luv GetLuvFromXYZ(XYZ xyz, WhitePoint whitePoint)
    {
      return LuvFromXYZ(xyz, whitePoint);
    }

    public xyY GetxyYFromXYZ(XYZ xyz)
    {
      // Pure delegate. A null input returns null.
      return xyYFromXYZ(xyz);
    }

    public HunterLab GetHunterFromXYZ(XYZ xyz)
    {
      // Pure delegate. A null input returns null.
      return HunterFromXYZ(xyz);
    }

    public RGB GetRGBFromXYZ(XYZ xyz, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      // Pure delegate. A null input returns null.
      return RGBFromXYZ(xyz, rgbCalculationMatrix);
    }

    public RGB GetRGBFromXYZ(XYZ xyz, RGBCalculationModel rgbCalculationModel)
    {
      return RGBFromXYZ(xyz, rgbCalculationModel);
    }


    /// <summary>
    /// Labs from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <returns>The Lab color.</returns>
    internal static Lab LabFromXYZ(
        XYZ xyz,
        EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
        EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree,
        int offset = 400,
        int step = 20,
        int count = 16)
    {
      if (xyz == null)
        return null;

      // The null check above keeps a null input from reaching the weight-table lookup.
      WeightTableKey weightTableKey = new WeightTableKey(illuminant, observer, offset, step, count);
      WhitePoint whitePoint = WeightTableProvider.WeightTables[weightTableKey].WhitePoint;

      return LabFromXYZ(xyz, whitePoint);
    }

    /// <summary>
    /// Labs from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="whitePoint">The white point</param>
    /// <returns>The Lab color.</returns>
    internal static Lab LabFromXYZ(
        XYZ xyz,
        WhitePoint whitePoint)
    {
      if (xyz == null)
        return null;

      // Each channel is taken relative to the white point, so X = X0, Y = Y0, Z = Z0 gives L =
      // 100, a = 0, b = 0.
      double X = xyz.X / whitePoint.X0;
      double Y = xyz.Y / whitePoint.Y0;
      double Z = xyz.Z / whitePoint.Z0;

      // 0.008856… is (6/29)³ and 24389/27 is (29/3)³. Below the threshold the linear segment
      // replaces the cube root, so values near zero and negative values stay finite.
      if (X > 0.008856451679035631)
        X = Math.Pow(X, 1.0 / 3.0);
      else
        X = (24389.0 / 27.0 * X + 16.0) / 116.0;
      if (Y > 0.008856451679035631)
        Y = Math.Pow(Y, 1.0 / 3.0);
      else
        Y = (24389.0 / 27.0 * Y + 16.0) / 116.0;
      if (Z > 0.008856451679035631)
        Z = Math.Pow(Z, 1.0 / 3.0);
      else
        Z = (24389.0 / 27.0 * Z + 16.0) / 116.0;


      return new Lab
      {
        CieL = (116.0 * Y) - 16.0,

        Ciea = 500.0 * (X - Y),

        Cieb = 200.0 * (Y - Z)
      };
    }

    /// <summary>
    /// Luvs from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <returns>The Luv color.</returns>
    internal static Luv LuvFromXYZ(
        XYZ xyz,
        EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
        EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree,
        int offset = 400,
        int step = 20,
        int count = 16)
    {
      if (xyz == null)
        return null;

      WeightTableKey weightTableKey = new WeightTableKey(illuminant, observer, offset, step, count);  
      WhitePoint whitePoint = WeightTableProvider.WeightTables[weightTableKey].WhitePoint;

      return LuvFromXYZ(xyz, whitePoint);
    }

    /// <summary>
    /// Luvs from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="whitePoint">The white point.</param>
    /// <returns>The Luv color.</returns>
    internal static Luv LuvFromXYZ(
        XYZ xyz,
        WhitePoint whitePoint)
    {
      if (xyz == null)
        return null;

      // get local copies of X, Y and Z
      double X = xyz.X;
      double Y = xyz.Y;
      double Z = xyz.Z;

      // if conversion from 0 to 0; go ahead and do that.
      Luv ret;
      // An all-zero XYZ would make the u and v denominators zero, so it maps directly to L = u = v
      // = 0.
      if (X != 0.0 || Y != 0.0 || Z != 0.0)
      {

        // determine u and v
        double u = 4.0 * X / (X + (15.0 * Y) + (3.0 * Z));
        double v = 9.0 * Y / (X + (15.0 * Y) + (3.0 * Z));
        double uz = 4.0 * whitePoint.X0 / (whitePoint.X0 + (15.0 * whitePoint.Y0) + (3.0 * whitePoint.Z0));
        double vz = 9.0 * whitePoint.Y0 / (whitePoint.X0 + (15.0 * whitePoint.Y0) + (3.0 * whitePoint.Z0));

        // Y is scaled by the white point only after u and v, which must use the unscaled value.
        Y /= whitePoint.Y0;

        // determine L and other basic domain values
        double basicLuvL = (Y > 0.008856451679035631 ? ((116.0 * Math.Pow(Y, 1.0 / 3.0)) - 16.0) : (24389.0 / 27.0 * Y));

        // done !....
        ret = new Luv
        {
          CieL = basicLuvL,
          Cieu = 13.0 * basicLuvL * (u - uz),
          Ciev = 13.0 * basicLuvL * (v - vz)
        };
      }
      else
      {
        // conversion from 0 to 0
        ret = new Luv
        {
          CieL = 0.0, 
          Cieu = 0.0, 
          Ciev = 0.0
        };
      }

      return ret;
    }

    /// <summary>
    /// xyYs from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <returns>The xyY color.</returns>
    internal static xyY xyYFromXYZ(
        XYZ xyz)
    {
      if (xyz == null)
        return null;

      // A zero sum gives chromaticity (0, 0) instead of NaN, and Y is kept as given.
      double sum = xyz.X + xyz.Y + xyz.Z;

      return new xyY
      {
        x = sum != 0.0 ? xyz.X / sum : 0.0,
        y = sum != 0.0 ? xyz.Y / sum : 0.0,
        Y = xyz.Y
      };


    }

    /// <summary>
    /// Hunters from XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <returns>The Hunter Lab color.</returns>
    internal static HunterLab HunterFromXYZ(
        XYZ xyz)
    {
      if (xyz == null)
        return null;

      HunterLab ret = new HunterLab();

      // Y is used without white-point scaling, so Y on a 0..100 scale gives L on 0..100. Example:
      // Y = 100 gives L = 100.
      ret.L = xyz.Y > 0.0 ? 10.0 * Math.Sqrt(xyz.Y) : 0.0;
      // When Y ≤ 0, a and b are set to -1 instead of dividing by the zero square root.
      ret.a = xyz.Y > 0.0 ? 17.5 * ((1.02 * xyz.X) - xyz.Y) / Math.Sqrt(xyz.Y) : -1.0;
      ret.b = xyz.Y > 0.0 ? 7.0 * (xyz.Y - 0.847 * xyz.Z) / Math.Sqrt(xyz.Y) : -1.0;

      return ret;
    }





    /// <summary>
    /// Converts to a RGB from a XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="rgbCalculationMatrix">The rgb calculation matrix.</param>
    /// <returns>The RGB color.</returns>
    internal static RGB RGBFromXYZ(
        XYZ xyz,
        EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      if (xyz == null)
        return null;

      // Get the calculation model
      RGBCalculationModel rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];

      return RGBFromXYZ(xyz, rgbCalculationModel);
    }

    /// <summary>
    /// Converts to a RGB from a XYZ.
    /// </summary>
    /// <param name="xyz">The xyz.</param>
    /// <param name="rgbCalculationModel">The rgb calculation matrix.</param>
    /// <returns>The RGB color.</returns>
    public static RGB RGBFromXYZ(
        XYZ xyz,
        RGBCalculationModel rgbCalculationModel)
    {
      if (xyz == null)
        return null;

      // A null input returns null before the shared RGB helper is called.
      return _getRGBFromXYZ(xyz, rgbCalculationModel);
    }
  }
}
