using System;
using System.Linq;
using JaltaVan.Valviza.ColorClasses;

namespace JaltaVan.Valviza.ColorSpaces.Basics
{
    /// <summary>
    /// The art depth / chroma-angle model behind ADCS, on the art hue and art chroma scales of the colour classes.
    /// In the plane of art chroma (x) and luminance Y (y), white is (0, 100), black (0, 0) and the full chroma
    /// of a hue segment lies at art chroma 90 on the line from white at the segment's full chroma angle
    /// (measured from the white-black axis). The adjusted depth is the distance from white, the adjusted
    /// chroma angle the angle from the white-black axis; ADCS gives both relative to the gamut edge
    /// (black to full chroma) and to the full chroma angle, in percent.
    /// </summary>
    public static class ADCSBasics
    {
        private const double FullArtChroma = 90.0;
        /// <summary>
        /// CIE hue boundaries of the eight hue ranges. The closing 360 lets the last range run to
        /// the full circle.
        /// </summary>
        private static readonly double[] CieHueLines = { 0, 43, 76, 92, 117, 162, 208, 274, 360 };
        /// <summary>
        /// Art hue of each boundary, with 360 kept as the last one so the final range wraps like
        /// the CIE one.
        /// </summary>
        private static readonly double[] ArtHueLines = CieHueLines.Take(8).Select(ArtHue).Concat(new[] { 360.0 }).ToArray();
        /// <summary>
        /// Art hue degrees per CIE degree in each range, taken from its start to its midpoint (for
        /// example CIE 0 to 21.5 in the first range). GetCieHFromArtHue divides by it, so its
        /// inverse is linear within a range.
        /// </summary>
        private static readonly double[] ArtHueSlopes = Enumerable.Range(0, 8)
            .Select(i => (ArtHue((CieHueLines[i] + CieHueLines[i + 1]) / 2) - ArtHueLines[i]) / ((CieHueLines[i + 1] - CieHueLines[i]) / 2)).ToArray();

        public static double GetAdjustedDepthFromLCh(LCh lch)
        {
            // Art depth works on luminance Y (0-100) rather than on L.
            return ColorClassesCalculator.ArtDepth(lch.Cieh, lch.CieC, YFromL(lch.CieL));
        }

        public static double GetAdjustedChromaAngleFromLCh(LCh lch)
        {
            // Atan2 of art chroma against the drop from white (100 - Y) gives the angle from the
            // white-black axis in degrees. White itself gives 0.
            return Math.Atan2(ColorClassesCalculator.ArtChroma48(lch.Cieh, lch.CieC), 100.0 - YFromL(lch.CieL)) * 180.0 / Math.PI;
        }

        public static double GetArtHueFromCieH(double cieH)
        {
            // A hue with no art hue maps to 0.
            return ColorClassesCalculator.CalculateartHueFromCieH(cieH) ?? 0.0;
        }

        public static double GetCieHFromArtHue(double artHue)
        {
            // The ranges are half open. An art hue below the first line, or at or above 360, falls
            // through to 0.
            for (int i = 0; i < ArtHueLines.Length - 1; i++)
            {
                if (artHue >= ArtHueLines[i] && artHue < ArtHueLines[i + 1])
                    return CieHueLines[i] + (artHue - ArtHueLines[i]) / ArtHueSlopes[i];
            }

            return 0.0;
        }

        /// <summary>
        /// The segment (0-47) of an art hue (every segment spans 7.5 art hue degrees), as the colour classes bound them.
        /// </summary>
        public static int GetArtHueSegFromArtHue(double artHue)
        {
            // Rounding to 9 places drops floating noise from the hue round trip, so a boundary hue
            // stays in its own segment. The % 360 maps 360 back to 0.
            return ColorClassesCalculator.ArtHue48(Math.Round(GetCieHFromArtHue(artHue), 9) % 360.0);
        }

        /// <summary>
        /// The chroma section of an adjusted chroma angle: its whole degrees, up to the segment's full chroma angle.
        /// </summary>
        public static int CalcChromaSection(int hueSegment, double adjustedChromaAngle)
        {
            // Clamped to 0 up to the full chroma angle, then truncated. For example, 37.8 with a
            // full angle of 50 gives 37.
            return (int)Math.Max(0.0, Math.Min(adjustedChromaAngle, GetMaxAdjustedChromaAngle(hueSegment)));
        }

        /// <summary>
        /// The distance from white to the gamut edge (black to full chroma) at the chroma section's angle.
        /// </summary>
        public static double GetMaxAdjustedDepth(int chromaSection, int hueSegment)
        {
            double fullAngle = GetMaxAdjustedChromaAngle(hueSegment) * Math.PI / 180.0;
            // The full chroma point lies at art chroma 90 on the ray from white, which puts it 90
            // / tan(angle) below white.
            double fullChromaY = 100.0 - FullArtChroma / Math.Tan(fullAngle);
            double angle = chromaSection * Math.PI / 180.0;
            // The ray point (d sin a, 100 - d cos a) meets the edge y = x * fullChromaY / 90 at
            // this d. At angle 0 it gives 100, the distance from white to black.
            return 100.0 / (Math.Cos(angle) + fullChromaY * Math.Sin(angle) / FullArtChroma);
        }

        public static double GetMaxAdjustedChromaAngle(int hueSegment)
        {
            return ColorClassesCalculator._fullChromaAngles[hueSegment];
        }

        /// <summary>
        /// The LCh of an adjusted depth and chroma angle in a hue.
        /// </summary>
        public static LCh GetLChFromAdjusted(double adjustedDepth, double adjustedChromaAngle, double cieH, int hueSegment)
        {
            double angle = adjustedChromaAngle * Math.PI / 180.0;
            double artChroma = adjustedDepth * Math.Sin(angle);
            // Y is brought back to 0-1 for the CIE L formula, the inverse of YFromL.
            double Y = (100.0 - adjustedDepth * Math.Cos(angle)) / 100.0;
            return new LCh
            {
                CieL = Y > 216.0 / 24389.0 ? 116.0 * Math.Pow(Y, 1.0 / 3.0) - 16.0 : 24389.0 / 27.0 * Y,
                CieC = artChroma * ColorClassesCalculator._highArt48Chroma[hueSegment] / FullArtChroma,
                Cieh = cieH
            };
        }

        /// <summary>
        /// .Value throws when there is no art hue. It only feeds the static tables.
        /// </summary>
        private static double ArtHue(double cieH) => ColorClassesCalculator.CalculateartHueFromCieH(cieH).Value;

        private static double YFromL(double cieL)
        {
            double f = (cieL + 16.0) / 116.0;
            // Y is on a 0-100 scale; below L 8 the linear part applies. For example, L 50 gives f
            // = 0.569 and Y = 18.42.
            return 100.0 * (cieL > 8.0 ? f * f * f : cieL * 27.0 / 24389.0);
        }
    }
}
