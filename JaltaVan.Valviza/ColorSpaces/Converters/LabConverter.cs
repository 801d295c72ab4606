using System;

using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert Labs to other ColorSpaces
  /// </summary>
  public class LabConverter : Converter, ILabConverter
  {
    /// <summary>
    /// Gets the LCh from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns></returns>
    public LCh GetLChFromLab(Lab lab)
    {
      // Pure delegate. A null input returns null.
      return LChFromLab(lab);
    }

    /// <summary>
    /// Gets the XYZ from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <returns>The XYZ color.</returns>
    public XYZ GetXYZFromLab(Lab lab, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16)
    {
      return XYZFromLab(lab, illuminant, observer, offset, step, count);
    }

    /// <summary>
    /// Gets the XYZ from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="whitePoint">The white point</param>
    /// <returns>The XYZ color.</returns>
    public XYZ GetXYZFromLab(Lab lab, WhitePoint whitePoint)
    {
      return XYZFromLab(lab, whitePoint);
    }

    /// <summary>
    /// Gets the R G B from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <param name="rgbCalculationMatrix">The rgb calculation matrix.</param>
    /// <returns>The RGB color.</returns>
    public RGB GetRGBFromLAB(
      Lab lab,
      EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
      EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree,
      int offset = 400,
      int step = 20,
      int count = 16,
      EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      // Get the calculation model
      RGBCalculationModel rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];

      // All five values form the weight-table key, so the white point is taken from the table for
      // this exact illuminant, observer and wavelength grid.
      WeightTableKey weightTableKey = new WeightTableKey(illuminant, observer, offset, step, count);
      WhitePoint whitePoint = WeightTableProvider.WeightTables[weightTableKey].WhitePoint;

      return GetRGBFromLAB(lab, whitePoint, rgbCalculationModel);
    }

    /// <summary>
    /// Gets the R G B from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="whitePoint">The white point</param>
    /// <param name="rgbCalculationModel">The rgb calculation matrix.</param>
    /// <returns>The RGB color.</returns>
    public RGB GetRGBFromLAB(Lab lab, WhitePoint whitePoint, RGBCalculationModel rgbCalculationModel)
    {
      // The Lab-to-XYZ result is handed straight to the RGB step with no null check here.
      return RGBConverter._getRGBFromXYZ(GetXYZFromLab(lab, whitePoint), rgbCalculationModel);
    }


    /// <summary>
    /// Gets the R G B from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="whitePoint">The white point</param>
    /// <param name="rgbCalculationMatrix">The rgb calculation matrix.</param>
    /// <returns>The RGB color.</returns>
    public RGB GetRGBFromLAB(Lab lab, WhitePoint whitePoint, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2)
    {
      // Get the calculation model
      RGBCalculationModel rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];

      return RGBConverter._getRGBFromXYZ(GetXYZFromLab(lab, whitePoint), rgbCalculationModel);
    }


    /// <summary>
    /// Gets the A C C from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns>The ACC color.</returns>
    public ACC GetACCFromLab(Lab lab)
    {
      return ACCFromLab(lab);
    }

    /// <summary>
    /// Gets the master palette color from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns>The MP3 color.</returns>
    public MasterPalette GetMasterPaletteFromLab(Lab lab)
    {
      return MasterPaletteFromLab(lab);
    }

    /// <summary>
    /// LChs from Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns>The lch color.</returns>
    internal static LCh LChFromLab(
        Lab lab)
    {
      // A null input returns null before any work is done.
      if (lab == null)
        return null;

      LCh ret = new LCh
        {
          CieL = lab.CieL,
          CieC = Math.Sqrt(lab.Ciea * lab.Ciea + lab.Cieb * lab.Cieb)
        };

      // Handles hues on the b axis explicitly. When a and b are both zero (no chroma), the hue is
      // set to 0.
      if (lab.Ciea == 0.0)
      {
        if (lab.Cieb > 0)
          ret.Cieh = 90.0;
        else if (lab.Cieb < 0)
          ret.Cieh = 270.0;
        else
          ret.Cieh = 0.0;
      }
      else
      {
        // Atan2 returns degrees in (-180, 180]. Adding 360 when b < 0 maps those hues into [180,
        // 360). Example: a = 1, b = -1 gives -45, which becomes 315.
        ret.Cieh = Math.Atan2(lab.Cieb, lab.Ciea) * (180.0 / Math.PI);

        if (lab.Cieb < 0)
          ret.Cieh += 360.0;
      }

      return ret;
    }

    /// <summary>
    /// Converts to XYZ from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <param name="offset">The wavelength offset</param>
    /// <param name="step">The wavelength step size</param>
    /// <param name="count">The number of steps</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromLab(
        Lab lab,
        EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
        EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree,
        int offset = 400,
        int step = 20,
        int count = 16)
    {
      // The null check comes before the weight-table lookup, so a null input never touches the
      // tables.
      if (lab == null)
        return null;

      WeightTableKey weightTableKey = new WeightTableKey(illuminant, observer, offset, step, count);
      WhitePoint whitePoint = WeightTableProvider.WeightTables[weightTableKey].WhitePoint;

      return XYZFromLab(lab, whitePoint);
    }

    /// <summary>
    /// Converts to XYZ from a Lab.
    /// </summary>
    /// <param name="lab">The Lab.</param>
    /// <param name="whitePoint">The white point</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromLab(
        Lab lab,
        WhitePoint whitePoint)
    {
      // Inverse of LabFromXYZ. The white point scales each channel back to absolute XYZ.
      if (lab == null)
        return null;

      // Builds the f(Y) value first; f(X) and f(Z) are offsets from it driven by a and b.
      XYZ ret = new XYZ
      {
        Y = (lab.CieL + 16.0) / 116.0
      }; 
      ret.X = ret.Y + lab.Ciea / 500.0;
      ret.Z = ret.Y - lab.Cieb / 200.0;

      // 6/29 is the cube root of the LabFromXYZ threshold. Above it the value is cubed. Below it
      // the linear segment applies, with slope 3·(6/29)² = 108/841. Example: L = 100 with a = b =
      // 0 gives X = X0, Y = Y0, Z = Z0.
      if (ret.X > 6.0 / 29.0)
        ret.X *= (ret.X * ret.X * whitePoint.X0);
      else
        ret.X = (ret.X - 4.0 / 29.0) * (108.0 / 841.0) * whitePoint.X0;
      if (ret.Y > 6.0 / 29.0)
        ret.Y *= ret.Y * ret.Y * whitePoint.Y0;
      else
        ret.Y = (ret.Y - 4.0 / 29.0) * (108.0 / 841.0) * whitePoint.Y0;
      if (ret.Z > 6.0 / 29.0)
        ret.Z *= ret.Z * ret.Z * whitePoint.Z0;
      else
        ret.Z = (ret.Z - 4.0 / 29.0) * (108.0 / 841.0) * whitePoint.Z0;

      return ret;
    }

    /// <summary>
    /// Converts to A C C from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns>The ACC color.</returns>
    internal static ACC ACCFromLab(
        Lab lab)
    {
      if (lab == null)
        return null;

      // Example: L = 50 gives Y = 443. The value is floored and clamped to 0..999 below.
      double Y = 10.0 * (lab.CieL - 5.7);     // Calculate secondary calores from lightness
      double radHue = 0.0;
      double chroma = 0.0;
      int[] ret = new int[3];

      // Any NaN or infinite component yields the sentinel [-1, -1, -1] rather than a partial
      // result.
      if (double.IsNaN(lab.CieL) || double.IsInfinity(lab.CieL)
        || double.IsNaN(lab.Ciea) || double.IsInfinity(lab.Ciea)
        || double.IsNaN(lab.Cieb) || double.IsInfinity(lab.Cieb))
      {
        ret[0] = -1;
        ret[1] = -1;
        ret[2] = -1;
      }
      else
      {
        // radHue uses 2400 units per full turn, since Atan2 × 1200/π spans -1200..1200. A hue on
        // the +b axis is 600, a quarter turn, and one on the -b axis is 1800.
        if (lab.Ciea == 0.0 && lab.Cieb > 0)
          radHue = 600.0;
        if (lab.Ciea == 0.0 && lab.Cieb < 0)
          radHue = 1800.0;
        if (lab.Ciea != 0.0)
          radHue = Math.Atan2(lab.Cieb, lab.Ciea) * 1200.0 / Math.PI;
        // For b ≤ 0 the hue is shifted by a full turn, and the modulo folds it back into [0,
        // 2400). Example: a = b = 0 gives 0.
        if (lab.Cieb <= 0.0)
          radHue += 2400;

        radHue %= 2400.0;

        // The factor lookup takes the truncated hue, but the chroma formula below uses the
        // unrounded radHue.
        ACCFactors f = ACCBasics.ACCFactors((int)radHue);

        chroma = 72.5 * Math.Sqrt(lab.Ciea * lab.Ciea + lab.Cieb * lab.Cieb) / ((0.000001 * Y * (f.c1 * radHue + f.c2)) + f.d1 * radHue + f.d2);

        // The hue is not clamped; the modulo above already keeps it in [0, 2400).
        ret[0] = Convert.ToInt32(Math.Floor(radHue));
        // Chroma and Y are floored and then clamped to 0..999, so out-of-range inputs saturate
        // instead of failing.
        ret[1] = Math.Min(999, Math.Max(0, Convert.ToInt32(Math.Floor(chroma))));
        ret[2] = Math.Min(999, Math.Max(0, Convert.ToInt32(Math.Floor(Y))));
      }

      return new ACC(ret);
    }

    /// <summary>
    /// Converts to M P 3 from a Lab.
    /// </summary>
    /// <param name="lab">The lab.</param>
    /// <returns>The MP3 color.</returns>
    internal static MasterPalette MasterPaletteFromLab(
        Lab lab)
    {
      if (lab == null)
        return null;

      int[] ret = new int[4];

      // A NaN or infinite component yields [0, 8, 0, 0], the same hue fields used for near-neutral
      // colours.
      if (double.IsNaN(lab.CieL) || double.IsInfinity(lab.CieL)
        || double.IsNaN(lab.Ciea) || double.IsInfinity(lab.Ciea)
        || double.IsNaN(lab.Cieb) || double.IsInfinity(lab.Cieb))
      {
        ret[0] = 0;
        ret[1] = 8;
        ret[2] = 0;
        ret[3] = 0;
      }
      else
      {
        double C = Math.Sqrt(lab.Ciea * lab.Ciea + lab.Cieb * lab.Cieb);
        // Chroma below 0.005 counts as neutral: the hue fields are set to 0 and 8 and ret[3] to 0,
        // while ret[2] is still computed from L below.
        if (C < 0.005)
        {
          ret[0] = 0;
          ret[1] = 8;
          ret[3] = 0;
        }
        else
        {
          double h;

          // Hues exactly on an axis are fixed. The +a axis maps to 360 rather than 0.
          if (lab.Ciea == 0.0 && lab.Cieb > 0)
            h = 90.0;
          else if (lab.Ciea < 0.0 && lab.Cieb == 0)
            h = 180.0;
          else if (lab.Ciea == 0.0 && lab.Cieb < 0)
            h = 270.0;
          else if (lab.Ciea > 0 && lab.Cieb == 0)
            h = 360.0;
          else
            h = Math.Round((Math.Atan2(lab.Cieb, lab.Ciea) * (180.0 / Math.PI)), 3, MidpointRounding.AwayFromZero);

          MPHue hueOut = MPBasics.GetMP0MP1(h);
          ret[0] = hueOut.mp0;
          ret[1] = hueOut.mp1;
          // C × 10 is capped at int.MaxValue before conversion, so Convert.ToInt32 cannot
          // overflow. Example: C = 12.34 gives 123.
          ret[3] = Convert.ToInt32(Math.Min(int.MaxValue, Math.Round(C * 10, MidpointRounding.AwayFromZero)));
        }

        // 100·Y³ is used for every L, with no linear segment near black. Example: L = 50 gives
        // 18.42, which rounds to 18, and L = 100 gives 100.
        double Y = (lab.CieL + 16.0) / 116.0;
        ret[2] = Convert.ToInt32(Math.Min(int.MaxValue, Math.Round(100 * Y * Y * Y, MidpointRounding.AwayFromZero)));
      }

      return new MasterPalette(ret);
    }
  }
}
