/*
 * Converts a hue angle into master-palette hue numbers, formats a MasterPalette as text and
 * validates such text. GetMP0MP1 and GetFormattedMP are static and share hue tables built once in
 * the static constructor. ValidateMP checks strings against the same 11-character layout
 * GetFormattedMP produces: two digits, a two-letter hue code, a space, two digits, a slash and
 * three digits.
 */
using JaltaVan.Valviza.ColorSpaces.Basics.Interfaces;
using System;
using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorSpaces.Basics
{
    public class MPBasics : IMPBasics
    {
        /// <summary>
        /// Two-letter hue codes indexed by MP2 in GetFormattedMP; the first eight pair with the
        /// eight bands in _hueIntervals, and "NN" is index 8.
        /// </summary>
        private static readonly string[] _MPHUECHARS = { "YR", "YY", "GY", "GG", "BG", "BB", "RB", "RR", "NN" };
        private static readonly List<double[]> _hueIntervals;

        static MPBasics()
        {
            // Eight half-open 45-degree bands [start, end) that together cover 0 to 360; a band's
            // list position becomes mp1.
            _hueIntervals = new List<double[]>();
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
        /// Shifts the hue by 22.275 degrees, wraps it into 0..360, finds its band and counts
        /// 0.45-degree steps into that band. Example: h = 100 gives 77.725, band 1 (45 to 90),
        /// offset 32.725, 32.725 / 0.45 = 72.722, so mp1 = 1 and mp0 = 72.
        /// </summary>
        internal static MPHue GetMP0MP1(double h)
        {
            var retVal = new MPHue();

            h = h - 22.275;
            // C# % keeps the dividend's sign, so only inputs from -337.725 upward land in 0..360;
            // lower or NaN values match no band.
            h = (h + 360)%360;

            var tmpX = 0.0;
            // mp1 counts the bands skipped; if none matches, the loop ends with mp1 = 8 and tmpX =
            // 0.
            retVal.mp1 = 0;
            foreach (var item in _hueIntervals)
            {
                if (h >= item[0] && h < item[1])
                {
                    tmpX = Math.Round(h - item[0], 3, MidpointRounding.AwayFromZero);
                    break;
                }
                retVal.mp1++;
            }
            // Rounding to three decimals before Floor keeps a quotient like 71.9999999 from
            // dropping to 71; Math.Min caps the value before Convert.ToInt32.
            retVal.mp0 = Convert.ToInt32(Math.Min(int.MaxValue, Math.Floor(Math.Round(tmpX / 0.45, 3, MidpointRounding.AwayFromZero))));

            return retVal;
        }

        internal static string GetFormattedMP(MasterPalette mp)
        {
            // Example: MP1 = 5, MP2 = 1, MP3 = 23, MP4 = 45 gives "05YY 23/045"; an MP2 outside
            // 0..8 throws IndexOutOfRangeException.
            return mp.MP1.ToString("00") + _MPHUECHARS[mp.MP2] + " " + mp.MP3.ToString("00") + "/" + mp.MP4.ToString("000");
        }

        public bool ValidateMP(string mp)
        {
            // A null mp throws NullReferenceException here; lowercase input and surrounding
            // whitespace still pass.
            mp = mp.ToUpper().Trim();
            if (mp.Length != 11)
                return false;

            // Only the first letters of hue codes; position 3 then checks the full pair, so "YG"
            // fails although Y is allowed.
            string[] validHueBlocks = { "Y", "G", "B", "R", "N" };
            var returnValue = true;
            for (var i = 0; i < mp.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 1:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 2:
                        if (Array.IndexOf(validHueBlocks, mp[i].ToString()) == -1)
                        {
                            returnValue = false;
                        }
                        break;
                    case 3:
                        var tmp = mp[2].ToString() + mp[3].ToString();
                        if (Array.IndexOf(_MPHUECHARS, tmp) == -1)
                        {
                            returnValue = false;
                        }
                        break;
                    case 4:
                        if (!(mp[i] == ' '))
                            returnValue = false;
                        break;
                    case 5:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 6:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 7:
                        if (!(mp[i] == '/'))
                            returnValue = false;
                        break;
                    case 8:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 9:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                    case 10:
                        if (!(char.IsNumber(mp[i])))
                            returnValue = false;
                        break;
                }
                // Stops at the first failing position.
                if (!returnValue)
                    break;
            }
            return returnValue;
        }
    }
}
