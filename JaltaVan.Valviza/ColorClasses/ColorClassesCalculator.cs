/*
 * Sorts a color into a family and a pure or muted sensation, using its LCh hue and chroma and its
 * XYZ Y. The hue picks one of 48 bins, and each bin indexes two parallel tables: one rescales
 * chroma, and the other sets the slope of a boundary line in the chroma–Y plane. Near-white colors
 * are caught first, then neutrals. Any other color gets a family from its hue and is pure only
 * when its Y lies above its line.
 */
using JaltaVan.Valviza.ColorClasses.Models;
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using System;

namespace JaltaVan.Valviza.ColorClasses
{
    public class ColorClassesCalculator : IColorClassesCalculator
    {
        /// <summary>
        /// The first matching test wins, so a color that passes the white test is never reported as
        /// neutral.
        /// </summary>
        public IColorClassesInfo DetermineColorClasses(IColor color)
        {
            if (IsWhite(color.LCh.Cieh, color.LCh.CieC, color.XYZ.Y))
            {
                return new ColorClassesInfo(ColorFamily.White, ColorSensation.Pure);
            }
            if (IsNeutral(color.LCh.Cieh, color.LCh.CieC, color.XYZ.Y, 0.30, 21)) //Warm vs. Cool neutral
            {
                // Remapped hue 150 sits at a CIE hue of about 86.67 (2.8125 × 86.67 − 93.75 ≈
                // 150), so neutrals up to there are warm; a null hue fails the comparison and
                // counts as cool.
                var cieH = CalculateartHueFromCieH(color.LCh.Cieh);
                var colorFamily = cieH <= 150 && cieH != null ? ColorFamily.WarmNeutral : ColorFamily.CoolNeutral;
                // Neutrals that also pass the tighter test (multiplier 0.20, threshold 10) are
                // muted; those passing only the wider test are pure.
                var colorSensation = IsNeutral(color.LCh.Cieh, color.LCh.CieC, color.XYZ.Y, 0.20, 10) ? ColorSensation.Muted : ColorSensation.Pure;
                return new ColorClassesInfo(colorFamily, colorSensation);
            }

            var family = DetermineFamilyViaCieH(color.LCh.Cieh);

            var sensation = IsPureColor(color.LCh.Cieh, color.LCh.CieC, color.XYZ.Y) ? ColorSensation.Pure : ColorSensation.Muted;

            return new ColorClassesInfo(family, sensation);
        }
        
        private bool IsWhite(double cieH, double cieC, double cieY)
        {
            // Example: Y 95 and rescaled chroma 16.79 give a depth of sqrt(25 + 281.9) ≈ 17.5,
            // which is below 23, so the color is white.
            return ArtDepth(cieH, cieC, cieY) < 23;
        }

        private bool IsNeutral(double cieH, double cieC, double cieY, double hue48Multiplier, int threshold)
        {
            var yCoord = CalculateYCoordinate(cieH, cieC, hue48Multiplier);

            return cieY < yCoord && ArtChroma48(cieH, cieC) < threshold;
        }

        private bool IsPureColor(double cieH, double cieC, double cieY)
        {
            return cieY > CalculateYCoordinate(cieH, cieC, 0.65);
        }

        /// <summary>
        /// The edges match the segments in CalculateartHueFromCieH; hues outside 0 to 360 give
        /// Unknown.
        /// </summary>
        private static ColorFamily DetermineFamilyViaCieH(double cieH)
        {
            if (cieH >= 0 && cieH < 43) { return ColorFamily.Red; }
            if (cieH >= 43 && cieH < 76) { return ColorFamily.Orange; }
            if (cieH >= 76 && cieH < 92) { return ColorFamily.Yellow; }
            if (cieH >= 92 && cieH < 117) { return ColorFamily.Lime; }
            if (cieH >= 117 && cieH < 162) { return ColorFamily.Green; }
            if (cieH >= 162 && cieH < 208) { return ColorFamily.Teal; }
            if (cieH >= 208 && cieH < 274) { return ColorFamily.Blue; }
            if (cieH >= 274 && cieH < 360) { return ColorFamily.Violet; }
            return ColorFamily.Unknown;
        }

        /// <summary>
        /// Per-bin divisors: ArtChroma48 scales chroma so that a value equal to the entry becomes
        /// 90.
        /// </summary>
        internal static readonly double[] _highArt48Chroma = {
            53.61, 53.97, 54.32, 56.95, 61.38, 68.44, 70.34, 79.68,   81.1, 82.13,  82.6, 83.95, 85.09,  90.1,  93.4, 92.43, 92.34, 92.23, 92.12, 96.68, 92.14, 87.59, 82.61, 82.2, 79.85,  77.5, 75.15, 66.52, 62.47, 58.41, 52.41, 50.35, 47.04, 43.03,
            42.79, 42.54,  42.3, 44.39, 44.84, 45.29, 47.23, 49.17, 42.06, 42.92, 43.78, 45.26, 49.62, 54.19,
        };

        /// <summary>
        /// Per-bin angles in degrees that set the boundary slope in CalculateYCoordinate.
        /// </summary>
        internal static readonly double[] _fullChromaAngles = {
            47.52, 46.98,  46.02, 46.73,  45.6, 46.98,  47.25, 48.42,  49.79, 50.56,  52.76, 53.77,  54.3, 57.28,  59.37, 60.89, 
             64.3,  64.3,   63.4, 68.23,  65.23,  67.2,   66.2, 65.23,   64.3,  61.7,  55.43, 53.77, 52.29, 48.74,  48.42, 49.43,
            49.79, 48.74,  48.42,  49.08,  48.74, 47.52,   46.98, 45.81,  45.81, 45.81,  45.03, 46.48,  46.73, 47.52,  47.52,  47.25,
        };

        /// <summary>
        /// With XStart at zero, this reduces to 100 − tan(90° − angle × multiplier) × chroma; an
        /// angle of 47.52 with multiplier 0.30 gives about 100 − 3.94 × chroma.
        /// </summary>
        private double CalculateYCoordinate(double cieH, double cieC, double hue48Multiplier)
        {
            var artHue48 = ArtHue48(cieH);
            var artChroma48 = ArtChroma48(cieH, cieC);

            var angle = (90 - _fullChromaAngles[artHue48]*hue48Multiplier) * Math.PI / 180;
            var x = Math.Cos(angle) * 140;
            var y = Math.Sin(angle) * 140;

            var XStart = 0.0;
            var YStart = 100.0;

            var width = XStart + x;

            var Y = (100 - y - YStart) / (width - XStart) * artChroma48 + YStart;
            return Y;
        }

        /// <summary>
        /// A piecewise-linear remap whose segment ends line up: 0–43 maps to 0–60, 43–76 to 60–120,
        /// and 76–92 to 120–165; a negative hue yields null.
        /// </summary>
        internal static double? CalculateartHueFromCieH(double cieH)
        {
            int[] fullHueLines = { 0, 43, 76, 92, 117, 162, 208, 274, 360 };
            double[] SegmentMs = { 1.39535, 1.81818, 2.8125, 1.2, 0.66667, 0.65217, 0.68182, 0.69767 };
            double[] SegmentBs = { 0, -18.18182, -93.75, 54.6, 117, 119.34783, 113.18182, 108.83721 };

            for (var i = 0; i < fullHueLines.Length; i++)
            {
                if (cieH >= fullHueLines[i] && cieH < fullHueLines[i + 1])
                {
                    return SegmentMs[i] * cieH + SegmentBs[i];
                }

            }

            return null;
        }
        
        internal static double ArtDepth(double cieH, double cieC, double cieY)
        {
            var artChroma48 = ArtChroma48(cieH, cieC);

            return Math.Sqrt(Math.Pow(100 - cieY, 2) + Math.Pow(artChroma48, 2));
        }

        /// <summary>
        /// Example: chroma 30 in bin 0 gives 90 / 53.61 × 30 ≈ 50.36.
        /// </summary>
        internal static double ArtChroma48(double cieH, double cieC)
        {
            var artHue48 = ArtHue48(cieH);
            return 90 / _highArt48Chroma[artHue48] * cieC;
        }

        /// <summary>
        /// Splits the eight families into 8, 8, 6, 4, 4, 4, 6 and 8 equal bins; hues outside 0 to
        /// 360 return −1, so callers that index the tables need a hue in that range.
        /// </summary>
        internal static int ArtHue48(double cieH)
        {
            var fullHueLines48 = new []
            {
                0, 5.38, 10.75, 16.13, 21.5, 26.88, 32.25, 37.63,
                43, 47.13, 51.25, 55.38, 59.5, 63.63, 67.75, 71.88, 
                76, 78.67, 81.33, 84, 86.67, 89.33, 
                92, 98.25, 104.5, 110.75, 117, 128.25,
                139.5, 150.75, 162, 173.5, 185, 196.5, 
                208, 219, 230, 241, 252, 263, 
                274, 284.75, 295.5, 306.25, 317, 327.75, 338.5, 
                349.25, 360
            };

            for (var i = 0; i < fullHueLines48.Length-1; i++)
            {
                if (cieH >= fullHueLines48[i] && cieH < fullHueLines48[i+1])
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
