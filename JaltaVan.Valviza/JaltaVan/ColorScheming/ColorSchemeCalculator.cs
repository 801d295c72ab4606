/*
 * Derives pairs of colors from one input color, working in ADCS depth, chroma and hue. Each scheme
 * method builds a table of RangeSpecification rows and passes it to CalculateColors.
 * CalculateColors takes the first row whose depth and chroma tests match the input. It then maps
 * the input depth and chroma linearly from the fixed input band each falls in onto that row's two
 * output depth ranges and two output chroma ranges. Neutral and tonal keep the input hue, while
 * designer rotates it by 180 degrees. All tables share the read-only Range fields.
 */
using System;
using System.Linq;
using JaltaVan.Valviza.ColorSpaces;
using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.ColorScheming
{
    /// <summary>
    /// Every field is a read-only Range whose bounds never change, so calls never alter the
    /// instance's state.
    /// </summary>
    public class ColorSchemeCalculator : IColorSchemeCalculator
    {
        /// <summary>
        /// Because it checks only value &lt;= 110, a row using this as its chroma test accepts any
        /// chroma up to 110, negatives included.
        /// </summary>
        private readonly Range _fullAbsoluteRange = new AbsoluteRange(0, 110, Boundary.Max);
        /// <summary>
        /// The five depth bands tile the whole number line without overlap: Low takes everything
        /// &lt;= 20, the plain Ranges take (20,40], (40,60] and (60,80], and High takes everything
        /// &gt; 80. CalculateColors relies on this to find a band for any depth. MapRange uses each
        /// band's declared Min and Max, so High spans 30 units while the others span 20, and a
        /// depth of 120 maps past the end of its output range.
        /// </summary>
        private readonly Range _depthInRangeLow = new AbsoluteRange(0, 20, Boundary.Max);
        private readonly Range _depthInRangeLowMid = new Range(20, 40);
        private readonly Range _depthInRangeMid = new Range(40, 60);
        private readonly Range _depthInRangeMidHigh = new Range(60, 80);
        private readonly Range _depthInRangeHigh = new AbsoluteRange(80, 110, Boundary.Min);
        /// <summary>
        /// The chroma bands mirror the depth bands exactly, so they also cover every chroma value.
        /// </summary>
        private readonly Range _chromaInRangeLow = new AbsoluteRange(0, 20, Boundary.Max);
        private readonly Range _chromaInRangeLowMid = new Range(20, 40);
        private readonly Range _chromaInRangeMid = new Range(40, 60);
        private readonly Range _chromaInRangeMidHigh = new Range(60, 80);
        private readonly Range _chromaInRangeHigh = new AbsoluteRange(80, 110, Boundary.Min);

        /// <summary>
        /// Output ranges are only read by MapRange as Min/Max pairs and are never passed to
        /// IsInRange.
        /// </summary>
        private readonly Range _depthOutRangeLowMid = new Range(20, 40);
        private readonly Range _depthOutRangeMid = new Range(40, 60);
        private readonly Range _depthOutRangeMidHigh = new Range(60, 80);
        private readonly Range _chromaOutRangeMid = new Range(40, 60);
        private readonly Range _chromaOutRangeMidHigh = new Range(60, 80);
        private readonly Range _chromaOutRangeHigh = new Range(80, 95);

        /// <summary>
        /// Runs the three scheme calculations independently on the same input. It flattens their
        /// pairs in the order neutral, tonal, designer, and each pair keeps its first/second order.
        /// </summary>
        public (IColor, IColor, IColor, IColor, IColor, IColor) CalculateSchemedColors(IColor color)
        {
            var (neutral1, neutral2) = CalculateNeutralSchemeColors(color);
            var (tonal1, tonal2) = CalculateTonalSchemeColors(color);
            var (designer1, designer2) = CalculateDesignerSchemeColors(color);

            return (
                neutral1, neutral2,
                tonal1, tonal2,
                designer1, designer2);
        }

        /// <summary>
        /// Neutral rows map chroma into the narrow 5..25 span. For depth up to 80, only depth picks
        /// the row, because chroma just has to be &lt;= 110. Above 80, chroma picks one of three
        /// rows, and the (40,60] chroma row swaps the two chroma outputs. Worked example: depth 30
        /// with chroma 50 matches the second row. Depth band (20,40] maps to (40,60] giving 50 and
        /// to (80,100] giving 90, while chroma band (40,60] maps to (5,15] giving 10 and to (15,25]
        /// giving 20.
        /// </summary>
        public (IColor, IColor) CalculateNeutralSchemeColors(IColor color)
        {
            var depthOut1 = new Range(80, 100);
            var chromaOut = new Range(5, 15);
            var chromaOut2 = new Range(15, 25);

            var specifications = new[]
            {
                new RangeSpecification(
                    _depthInRangeLow, _fullAbsoluteRange,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOut, chromaOut2),

                new RangeSpecification(
                    _depthInRangeLowMid, _fullAbsoluteRange,
                    _depthOutRangeMid, depthOut1,
                    chromaOut, chromaOut2),

                new RangeSpecification(
                    _depthInRangeMid, _fullAbsoluteRange,
                    _depthOutRangeMidHigh, _depthOutRangeLowMid,
                    chromaOut, chromaOut2),
                new RangeSpecification(
                    _depthInRangeMidHigh, _fullAbsoluteRange,
                    depthOut1, _depthOutRangeLowMid,
                    chromaOut, chromaOut2),

                new RangeSpecification(
                    _depthInRangeHigh,
                    new AbsoluteRange(0, 40, Boundary.Max),
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOut, chromaOut2),
                new RangeSpecification(
                    _depthInRangeHigh, _chromaInRangeMid,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOut2, chromaOut),
                new RangeSpecification(
                    _depthInRangeHigh,
                    new AbsoluteRange(60, 110, Boundary.Min),
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOut, chromaOut2),
            };


            // The input hue passes through unchanged.
            return CalculateColors(color, color.ADCS.Hue, specifications);
        }

        /// <summary>
        /// Tonal rows keep the hue and map chroma into outputs between 40 and 95. For depth in
        /// (20,40], the chroma band selects the row, and only the (60,80] chroma row has a
        /// different second depth output (60..80 instead of 80..90). For depth above 80, chroma
        /// splits at 60 and 80. The other depth bands each have a single row.
        /// </summary>
        public (IColor, IColor) CalculateTonalSchemeColors(IColor color)
        {
            var depthOut2 = new Range(80, 90);

            var specifications = new[]
            {
                new RangeSpecification(
                    _depthInRangeLow, _fullAbsoluteRange,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeHigh, _chromaOutRangeMidHigh),

                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeLow,
                    _depthOutRangeMid, depthOut2,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeLowMid,
                    _depthOutRangeMid, depthOut2,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeMid,
                    _depthOutRangeMid, depthOut2,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeMidHigh,
                    _depthOutRangeMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeHigh,
                    _depthOutRangeMid, depthOut2,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),


                new RangeSpecification(
                    _depthInRangeMid, _fullAbsoluteRange,
                    _depthOutRangeMidHigh, _depthOutRangeLowMid,
                    _chromaOutRangeHigh, _chromaOutRangeHigh),

                new RangeSpecification(
                    _depthInRangeMidHigh, _fullAbsoluteRange,
                    depthOut2, _depthOutRangeLowMid,
                    _chromaOutRangeMid, _chromaOutRangeHigh),

                new RangeSpecification(
                    _depthInRangeHigh, new AbsoluteRange(0, 60, Boundary.Max),
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeHigh, _chromaInRangeMidHigh,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMid, _chromaOutRangeHigh),
                new RangeSpecification(
                    _depthInRangeHigh, _chromaInRangeHigh,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh)
            };


            return CalculateColors(color, color.ADCS.Hue, specifications);
        }

        /// <summary>
        /// Designer rows test both values. Depth up to 40 splits chroma into all five bands, and
        /// deeper bands split chroma into &lt;= 40, (40,60] and &gt; 60.
        /// </summary>
        public (IColor, IColor) CalculateDesignerSchemeColors(IColor color)
        {
            // Adds the rotation and applies a single 360-degree correction in either direction,
            // which is enough whenever the sum lies in [-360, 720). For example, hue 200 + 180 =
            // 380 becomes 20, and hue 10 + 180 stays 190.
            double CalcRotatedAngle(double angle, int rotation)
            {
                angle += rotation;
                if (angle < 0)
                {
                    angle += 360;
                }
                if (angle >= 360)
                {
                    angle -= 360;
                }
                return angle;
            }

            // These local ranges are shared by several rows below: depthOutHigh stops at 95 and
            // chromaOutLow spans 25..40.
            var depthOutHigh = new Range(80, 95);
            var chromaOutLow = new Range(25, 40);

            var specifications = new[]
            {
                new RangeSpecification(
                    _depthInRangeLow, _chromaInRangeLow,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLow, _chromaInRangeLowMid,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLow, _chromaInRangeMid,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeMid, _chromaOutRangeMid),
                new RangeSpecification(
                    _depthInRangeLow, _chromaInRangeMidHigh,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOutLow, chromaOutLow),
                new RangeSpecification(
                    _depthInRangeLow, _chromaInRangeHigh,
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    _chromaOutRangeHigh, chromaOutLow),


                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeLow,
                    _depthOutRangeMid, depthOutHigh,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeLowMid,
                    _depthOutRangeMid, depthOutHigh,
                    _chromaOutRangeMid, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeMid,
                    _depthOutRangeMid, depthOutHigh,
                    _chromaOutRangeMid, _chromaOutRangeMid),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeMidHigh,
                    _depthOutRangeMid, _depthOutRangeMidHigh,
                    chromaOutLow, chromaOutLow),
                new RangeSpecification(
                    _depthInRangeLowMid, _chromaInRangeHigh,
                    _depthOutRangeMid, depthOutHigh,
                    chromaOutLow, chromaOutLow),


                new RangeSpecification(
                    _depthInRangeMid,
                    new AbsoluteRange(0, 40, Boundary.Max),
                    _depthOutRangeMidHigh, _depthOutRangeLowMid,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeMid, _chromaInRangeMid,
                    _depthOutRangeMidHigh, _depthOutRangeLowMid,
                    _chromaOutRangeMid, _chromaOutRangeMid),
                new RangeSpecification(
                    _depthInRangeMid,
                    new AbsoluteRange(60, 110, Boundary.Min),
                    _depthOutRangeMidHigh, _depthOutRangeLowMid,
                    chromaOutLow, chromaOutLow),


                new RangeSpecification(
                    _depthInRangeMidHigh,
                    new AbsoluteRange(0, 40, Boundary.Max),
                    depthOutHigh, _depthOutRangeLowMid,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeMidHigh, _chromaInRangeMid,
                    depthOutHigh, _depthOutRangeLowMid,
                    _chromaOutRangeMid, _chromaOutRangeMid),
                new RangeSpecification(
                    _depthInRangeMidHigh,
                    new AbsoluteRange(60, 110, Boundary.Min),
                    depthOutHigh, _depthOutRangeLowMid,
                    chromaOutLow, chromaOutLow),


                new RangeSpecification(
                    _depthInRangeHigh,
                    new AbsoluteRange(0, 40, Boundary.Max),
                    _depthOutRangeLowMid,
                    _depthOutRangeMidHigh,
                    _chromaOutRangeMidHigh, _chromaOutRangeMidHigh),
                new RangeSpecification(
                    _depthInRangeHigh, _chromaInRangeMid,
                    _depthOutRangeLowMid,
                    _depthOutRangeMidHigh,
                    _chromaOutRangeMid, _chromaOutRangeMid),
                new RangeSpecification(
                    _depthInRangeHigh,
                    new AbsoluteRange(60, 110, Boundary.Min),
                    _depthOutRangeLowMid, _depthOutRangeMidHigh,
                    chromaOutLow, chromaOutLow),
            };

            // Only the hue is rotated; row selection and the depth and chroma mapping still use
            // the unrotated input.
            var newHue = CalcRotatedAngle(color.ADCS.Hue, 180);

            return CalculateColors(color, newHue, specifications);
        }

        /// <summary>
        /// Linear interpolation from r1 onto r2 using the declared Min and Max of both, with no
        /// clamping. For example, depth 10 in (0,20] onto (20,40] gives (10-0)*20/20+20 = 30. Every
        /// input band used here has nonzero width, so the divisor is never zero.
        /// </summary>
        private static double MapRange(double input, Range r1, Range r2)
            => (input - r1.Min) * (r2.Max - r2.Min) / (r1.Max - r1.Min) + r2.Min;

        private (IColor, IColor) CalculateColors(
            IColor color,
            double hue,
            System.Collections.Generic.IEnumerable<RangeSpecification> specifications)
        {
            // Rows are tried in array order and the first match wins. If no row matches, for
            // example chroma above 110 with depth at or below 80 in the neutral table,
            // specification is null and the dereference below throws NullReferenceException.
            var specification =
                specifications.FirstOrDefault(s => s.IsSatisfied(color.ADCS.Depth, color.ADCS.Chroma));

            // The interpolation input comes from these fixed bands, not from the matched row's
            // test. A row that accepts chroma <= 40 still maps chroma 30 from the band (20,40].
            var depthRanges = new[] { _depthInRangeLow, _depthInRangeLowMid, _depthInRangeMid, _depthInRangeMidHigh, _depthInRangeHigh };
            var chromaRanges = new[] { _chromaInRangeLow, _chromaInRangeLowMid, _chromaInRangeMid, _chromaInRangeMidHigh, _chromaInRangeHigh };

            // For any non-NaN depth, exactly one band matches. A boundary value such as 40 belongs
            // to (20,40] because Min is exclusive.
            var depthIn = depthRanges.First(r => r.IsInRange(color.ADCS.Depth));
            // DepthOut1 and ChromaOut1 feed the first returned color, and the "2" ranges feed the
            // second.
            var depthOut1 = MapRange(color.ADCS.Depth, depthIn, specification.DepthOut1);
            var depthOut2 = MapRange(color.ADCS.Depth, depthIn, specification.DepthOut2);

            var chromaIn = chromaRanges.First(r => r.IsInRange(color.ADCS.Chroma));
            var chromaOut1 = MapRange(color.ADCS.Chroma, chromaIn, specification.ChromaOut1);
            var chromaOut2 = MapRange(color.ADCS.Chroma, chromaIn, specification.ChromaOut2);

            // Both results are new Color instances built from ADCS with the chosen hue, the D65
            // illuminant and the 10-degree observer.
            var color1 = new Color(new ADCS(depthOut1, chromaOut1, hue), Illuminants.D65, Observers.CIE10degree);
            var color2 = new Color(new ADCS(depthOut2, chromaOut2, hue), Illuminants.D65, Observers.CIE10degree);

            return (color1, color2);
        }

        /// <summary>
        /// One table row holds a depth test and a chroma test on the input, plus the four output
        /// ranges to map into when both tests pass.
        /// </summary>
        private class RangeSpecification
        {
            public Range DepthOut1 { get; }
            public Range DepthOut2 { get; }
            public Range ChromaOut1 { get; }
            public Range ChromaOut2 { get; }

            private readonly Range _depthSpecification;
            private readonly Range _chromaSpecification;

            public RangeSpecification(
                Range depthSpecification, Range chromaSpecification,
                Range depthOut1, Range depthOut2,
                Range chromaOut1, Range chromaOut2)
            {
                _depthSpecification = depthSpecification;
                _chromaSpecification = chromaSpecification;
                DepthOut1 = depthOut1;
                DepthOut2 = depthOut2;
                ChromaOut1 = chromaOut1;
                ChromaOut2 = chromaOut2;
            }

            /// <summary>
            /// Uses the row's own Range objects, so an AbsoluteRange here checks only one bound.
            /// </summary>
            public bool IsSatisfied(double depth, double chroma)
            {
                return _depthSpecification.IsInRange(depth) && _chromaSpecification.IsInRange(chroma);
            }
        }

        /// <summary>
        /// A half-open interval (Min, Max] that excludes the lower bound and includes the upper
        /// one, so adjacent bands like (20,40] and (40,60] never share a value.
        /// </summary>
        private class Range
        {
            public Range(int min, int max)
            {
                Min = min;
                Max = max;
            }

            public int Min { get; }
            public int Max { get; }

            public virtual bool IsInRange(double value)
            {
                return value > Min && value <= Max;
            }
        }

        /// <summary>
        /// Checks only one side: with Boundary.Max any value &lt;= Max passes, and otherwise any
        /// value &gt; Min passes. It keeps both Min and Max because MapRange reads them as the
        /// band's span.
        /// </summary>
        private class AbsoluteRange : Range
        {
            private readonly Boundary _boundary;

            public AbsoluteRange(int min, int max, Boundary boundary) : base(min, max)
            {
                _boundary = boundary;
            }

            public override bool IsInRange(double value)
            {
                switch (_boundary)
                {
                    case Boundary.Max: return value <= Max;
                    // Boundary.Min takes this branch.
                    default: return value > Min;
                }
            }
        }

        /// <summary>
        /// Names the one bound an AbsoluteRange still checks.
        /// </summary>
        private enum Boundary
        {
            Min,
            Max
        }
    }
}
