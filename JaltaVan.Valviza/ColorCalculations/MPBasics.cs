/*
 * Turns CIE L*a*b* or LCh colours into a four-number hue/value/chroma code and formats or checks
 * its eleven-character text form. GetMPNumFromLab derives the numbers, GetMP0MP1 splits the hue
 * angle into a family and a step, and GetFormattedMPFromMPNum uses the family number as an index
 * into the hue-letter table. The LCh path goes through the shared static Calculator first, and
 * ValidateMP checks text position by position against the same letter table.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
  static class MPBasics
  {
    private static readonly double RAD2DEG = 180.0 / Math.PI;
    /// <summary>
    /// Indices 0 to 7 match the eight 45° bands in _hueIntervals; index 8 ("NN") marks colours with
    /// no usable hue.
    /// </summary>
    private static readonly string[] _MPHUECHARS = new[] { "YR", "YY", "GY", "GG", "BG", "BB", "RB", "RR", "NN" };
    private static readonly List<double[]> _hueIntervals = new List<double[]>();
    private static Calculator _cc = new Calculator();

    /// <summary>
    /// Each band is half-open, from its lower bound inclusive to its upper bound exclusive, so a
    /// shifted hue in [0, 360) falls into exactly one band.
    /// </summary>
    static MPBasics()
    {
      _hueIntervals.Add(new double[] { 0, 45 });
      _hueIntervals.Add(new double[] { 45, 90 });
      _hueIntervals.Add(new double[] { 90, 135 });
      _hueIntervals.Add(new double[] { 135, 180 });
      _hueIntervals.Add(new double[] { 180, 225 });
      _hueIntervals.Add(new double[] { 225, 270 });
      _hueIntervals.Add(new double[] { 270, 315 });
      _hueIntervals.Add(new double[] { 315, 360 });
    }

    /// <summary>
    /// The result holds the step within the hue band (0–99), the hue family index, the value and
    /// the chroma times ten. Example: a* = 3 and b* = 4 give C = 5, so the chroma entry is 50 and
    /// prints as "050".
    /// </summary>
    internal static int[] GetMPNumFromLab(double[] Lab)
    {
      int[] retVal = new int[4];

      // Any NaN or infinite component gives the neutral code 0, 8, 0, 0, and no value is computed
      // from L*.
      if (double.IsNaN(Lab[0]) || double.IsInfinity(Lab[0])
          || double.IsNaN(Lab[1]) || double.IsInfinity(Lab[1])
          || double.IsNaN(Lab[2]) || double.IsInfinity(Lab[2]))
      {
        retVal[0] = 0;
        retVal[1] = 8;
        retVal[2] = 0;
        retVal[3] = 0;
      }
      else
      {
        double Chroma = Math.Sqrt((Lab[1] * Lab[1]) + (Lab[2] * Lab[2]));

        // Near-neutral colours skip the hue angle, but the value entry below is still computed
        // from L*.
        if (Chroma < 0.005)
        {
          retVal[0] = 0;
          retVal[1] = 8;
          retVal[3] = 0;
        }
        else
        {
          double hue;
          // The points on the axes get fixed angles, and the positive a* axis maps to 360 rather
          // than 0. Atan2 can return negative angles; GetMP0MP1 wraps them.
          if (Lab[1] == 0 && Lab[2] > 0)
            hue = 90;
          else if (Lab[1] < 0 && Lab[2] == 0)
            hue = 180;
          else if (Lab[1] == 0 && Lab[2] < 0)
            hue = 270;
          else if (Lab[1] > 0 && Lab[2] == 0)
            hue = 360;
          else
            hue = Math.Round((Math.Atan2(Lab[2], Lab[1]) * RAD2DEG), 3, MidpointRounding.AwayFromZero);

          int MP0 = 0;
          int MP1 = 0;
          GetMP0MP1(hue, ref MP0, ref MP1);
          retVal[0] = MP0;
          retVal[1] = MP1;
          retVal[3] = Convert.ToInt32((Math.Round(Chroma * 10, MidpointRounding.AwayFromZero)));
        }

        // Inverts the L* cube relation and scales by 100. For example, L* = 50 gives (66/116)³ ×
        // 100 ≈ 18.42, which rounds to 18.
        double LMinus16DividedBy116 = (Lab[0] + 16) / 116;
        retVal[2] = Convert.ToInt32(Math.Round((100 * LMinus16DividedBy116 * LMinus16DividedBy116 * LMinus16DividedBy116), MidpointRounding.AwayFromZero));
      }

      return retVal;
    }

    internal static int[] GetMPNumFromLCh(double[] LCh)
    {
      double[] lab = new double[3];
      _cc.GetLabFromLCh(LCh, ref lab);
      return GetMPNumFromLab(lab);
    }

    internal static string GetFormattedMPFromMPNum(int[] MP)
    {
      string MPout = MP[0].ToString("00") + _MPHUECHARS[MP[1]] + " " + MP[2].ToString("00") + "/" +
                     MP[3].ToString("000");
      return MPout;
    }

    /// <summary>
    /// Example: h = 90 becomes 67.725, which lies in band [45, 90), so MP1 = 1 ("YY"). Then loc =
    /// 22.725, and 22.725 / 0.45 = 50.5, which floors to MP0 = 50.
    /// </summary>
    internal static void GetMP0MP1(double h, ref int MP0, ref int MP1)
    {
      // Determine MP index 0
      h -= 22.275;
      // Adding 360 before the modulo keeps negative angles from Atan2 in [0, 360).
      h = ((h + 360) % 360);
      double loc = 0;
      MP1 = 0;

      foreach (double[] limits in _hueIntervals)
      {
        if (h >= limits[0] && h < limits[1])
        {
          loc = Math.Round((h - limits[0]), 3, MidpointRounding.AwayFromZero);
          break;
        }

        // MP1 counts the bands passed before the match, so it ends up as the index of the matching
        // band.
        ++MP1;
      }

      // Dividing the offset within a 45° band by 0.45 maps it onto 0 up to just under 100, and the
      // floor keeps it at two digits.
      MP0 = Convert.ToInt32(Math.Floor(Math.Round((loc / 0.45), 3, MidpointRounding.AwayFromZero)));
    }

    /// <summary>
    /// When complete is false, only the characters present are checked, so a partial prefix, or
    /// even an empty string, passes. Characters after position 10 are never checked.
    /// </summary>
    internal static bool ValidateMP(string MP, bool complete)
    {
      MP = MP.ToUpper().Trim();

      if (complete)
      {
        if (MP.Length != 11)
          return false;
      }

      string[] AllowedMPHueChar = new[] { "Y", "G", "B", "R", "N" };
      bool ret = true;
      string MPHueChar;

      for (int i = 0; i < MP.Length; ++i)
      {
        switch (i)
        {
          case 0:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 1:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 2:
            if (Array.IndexOf(AllowedMPHueChar, MP[i].ToString()) == -1)
              ret = false;
            break;
          // Position 3 is validated together with position 2 as a pair from the hue-letter table,
          // so "YG" fails even though both letters are allowed alone.
          case 3:
            MPHueChar = MP[2].ToString() + MP[3];
            if (Array.IndexOf(_MPHUECHARS, MPHueChar) == -1)
              ret = false;
            break;
          case 4:
            if (!MP[i].Equals(' '))
              ret = false;
            break;
          case 5:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 6:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 7:
            if (!MP[i].Equals('/'))
              ret = false;
            break;
          case 8:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 9:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
          case 10:
            if (!char.IsNumber(MP[i]))
              ret = false;
            break;
        }

        if (!ret)
        {
          break;
        }
      }
      return ret;
    }
  }
}
