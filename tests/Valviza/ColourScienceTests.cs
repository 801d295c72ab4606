/*
 * Checks the colour maths through its public entry points and often compares two routes to the
 * same result. Examples include reflectances to XYZ to Lab, a Color built from a curve against the
 * calculator's own output, and each contrast method called directly against the method-switching
 * call. One Autofac container and the Sample curve are shared by every test. Scaled derives
 * lighter or darker curves from Sample, and Near does per-element tolerance checks. Other tests
 * pin known reference values (illuminant A XYZ, dE2000 pairs, unit conversions, gloss) or rules
 * such as symmetry and hue offsets.
 */
using System;
using System.Linq;
using Autofac;
using JaltaVan.ColorScheming;
using JaltaVan.Mix2WinNext;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Valviza.ColorClasses;
using JaltaVan.Valviza.ColorClasses.Models;
using JaltaVan.Valviza.ColorSpaces;
using JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces;
using JaltaVan.Valviza.ColorSpaces.Converters;
using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.MixManIII.Calculations;
using JaltaVan.Valviza.MixManIII.Calculations.Models;
using Xunit;

namespace Mix2WinNext.Tests.Valviza
{
    public class ColourScienceTests
    {
        /// <summary>
        /// Built once when the class is first used and shared by all tests, so each Resolve call
        /// draws on the same registrations.
        /// </summary>
        private static readonly IContainer Container = CompositionRoot.Build();

        // The ASTM E308 sample curve (colour-science test data), 400-700 nm every 20 nm.
        private static readonly double[] Sample =
            { 0.0641, 0.0645, 0.0562, 0.0537, 0.0559, 0.0651, 0.0705, 0.0772, 0.0870, 0.1128, 0.1360, 0.1511, 0.1688, 0.1996, 0.2397, 0.2852 };

        /// <summary>
        /// Multiplies each reflectance and caps it at 1.0. With the factors used here the cap is
        /// never reached: the largest value is 0.2852 × 1.5 = 0.4278.
        /// </summary>
        private static double[] Scaled(double factor) => Sample.Select(r => Math.Min(1.0, r * factor)).ToArray();

        /// <summary>
        /// Walks the expected array only, so a longer actual array passes on its leading elements
        /// and a shorter one fails with an index error.
        /// </summary>
        private static void Near(double[] expected, double[] actual, double tolerance)
        {
            for (int i = 0; i < expected.Length; i++)
                Assert.InRange(actual[i], expected[i] - tolerance, expected[i] + tolerance);
        }

        [Fact]
        public void CalculatorConvertsReflectancesAndMeasuresDifferences()
        {
            var calculator = Container.Resolve<ICalculator>();
            // The calculator writes its results into these caller-owned arrays through ref, so
            // each needs three slots before the call.
            double[] xyz = new double[3], lab = new double[3], lch = new double[3], white = new double[3];

            // D65/10°: the white point of the ASTM E308 table, and a perfect white at L* 100.
            calculator.GetXYZFromReflections(Enumerable.Repeat(1.0, 16).ToArray(), ref white);
            // Fifteen reflectances of 1.0 give the illuminant-observer white itself; the 0.005
            // tolerance matches the three decimals given.
            Near(new[] { 94.811, 100.0, 107.304 }, white, 0.005);
            calculator.GetLabFromXYZ(white, ref lab);
            // Feeding that white back gives L* 100 and a*, b* 0 to 1e-9, which holds only if Lab
            // is referenced to the same white used for the weighting.
            Near(new[] { 100.0, 0, 0 }, lab, 1e-9);

            calculator.GetXYZFromReflections(Sample, ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);
            calculator.GetLChFromLab(lab, ref lch);
            // Only C and h are checked: C = √(a² + b²) and h is the atan2 angle in degrees; L is
            // skipped through Skip(1).
            Near(new[] { Math.Sqrt(lab[1] * lab[1] + lab[2] * lab[2]), Math.Atan2(lab[2], lab[1]) * 180 / Math.PI }, lch.Skip(1).ToArray(), 1e-9);

            double[] lab2 = new double[3], lch2 = new double[3], xyz2 = new double[3];
            calculator.GetXYZFromReflections(Scaled(1.1), ref xyz2);
            calculator.GetLabFromXYZ(xyz2, ref lab2);
            calculator.GetLChFromLab(lab2, ref lch2);
            // dEcmcSame starts at 1, not 0, so a call that left its ref output untouched would
            // fail the equality check below.
            double dEcmc = 0, dE2000 = 0, dEcmcSame = 1;
            calculator.GetdEcmc(lch, lch2, ref dEcmc, 1.0);
            calculator.GetdEcmc(lch, lch, ref dEcmcSame, 1.0);
            calculator.GetdE2000FromLab(lab, lab2, ref dE2000);
            Assert.Equal(0, dEcmcSame);
            Assert.InRange(dEcmc, 1, 5);
            Assert.InRange(dE2000, 1, 5);

            // ASTM E308 under illuminant A, 2° observer (colour-science: 14.5411, 10.8863, 2.0492).
            var calculatorA = new Calculator(Illuminants.A, Observers.CIE2degree);
            calculatorA.GetXYZFromReflections(Sample, ref xyz);
            Near(new[] { 14.5411, 10.8863, 2.0492 }, xyz, 0.005);
        }

        [Fact]
        public void ContrastRatioByMethodGivesEachMethodsOwnResult()
        {
            var calculator = Container.Resolve<ICalculator>();
            // The light curve is Sample × 1.3, e.g. 0.2852 becomes 0.37076, still below the 1.0
            // cap.
            double[] dark = Sample, light = Scaled(1.3), darkXyz = new double[3], lightXyz = new double[3], darkLab = new double[3], lightLab = new double[3];
            calculator.GetXYZFromReflections(dark, ref darkXyz);
            calculator.GetXYZFromReflections(light, ref lightXyz);
            calculator.GetLabFromXYZ(darkXyz, ref darkLab);
            calculator.GetLabFromXYZ(lightXyz, ref lightLab);
            // Each direct method takes its own input kind: reflectances for ISO, Lab for CIELAB,
            // and XYZ for ASTM and SIK.
            double iso = 0, cielab = 0, astm = 0, sik = 0;
            calculator.GetContrastRatioISO(dark, light, ref iso);
            calculator.GetContrastRatioCIELAB(darkLab, lightLab, ref cielab);
            calculator.GetContrastRatioASTM(darkXyz, lightXyz, ref astm);
            calculator.GetContrastRatioSIK(darkXyz, lightXyz, ref sik);

            foreach (var (method, expected) in new[] { (ContrastRatioMethods.ISO, iso), (ContrastRatioMethods.CIELAB, cielab), (ContrastRatioMethods.ASTM, astm), (ContrastRatioMethods.SIK, sik) })
            {
                double byMethod = 0;
                // The dispatching call gets only the two curves, yet must match each direct result
                // to 12 decimals.
                calculator.GetContrastRatio(method, dark, light, ref byMethod);
                Assert.Equal(expected, byMethod, 12);
            }
        }

        [Theory]
        [InlineData(50.0, 2.6772, -79.7751, 50.0, 0.0, -82.7485, 2.0425)]
        [InlineData(50.0, 0.0, 0.0, 50.0, -1.0, 2.0, 2.3669)]
        [InlineData(50.0, 2.5, 0.0, 73.0, 25.0, -18.0, 27.1492)]
        [InlineData(60.2574, -34.0099, 36.2677, 60.4626, -34.1751, 39.4387, 1.2644)]
        public void dE2000MatchesTheSharmaTestPairs(double l1, double a1, double b1, double l2, double a2, double b2, double expected)
        {
            var comparer = Container.Resolve<IdE2000Comparer>();
            // Each row holds two Lab colours and the expected dE2000, compared to four decimals.
            Assert.Equal(expected, comparer.de2000(new Lab(l1, a1, b1), new Lab(l2, a2, b2)), 4);
        }

        [Fact]
        public void ColorReadsOneColourInEverySpace()
        {
            // A parameterless calculator is the reference that the Color conversions below must
            // reproduce to 1e-9.
            var calculator = new Calculator();
            double[] xyz = new double[3], lab = new double[3];
            calculator.GetXYZFromReflections(Sample, ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);

            // Start wavelength 400 nm and 20 nm steps give the same 16-point layout as Sample.
            var fromCurve = new Color(new ReflectionCurve(Sample, 400, 20));
            Near(lab, fromCurve.Lab.Ordinals, 1e-9);
            Near(xyz, fromCurve.XYZ.Ordinals, 1e-9);

            var color = new Color(new Lab(lab));
            Near(xyz, color.XYZ.Ordinals, 1e-9);
            // Each space is round-tripped back to Lab through a new Color, so both directions of
            // every conversion are exercised.
            Near(lab, new Color(color.LCh).Lab.Ordinals, 1e-9);
            Near(lab, new Color(color.Luv).Lab.Ordinals, 1e-9);
            Near(lab, new Color(color.xyY).Lab.Ordinals, 1e-9);
            Near(lab, new Color(color.HunterLab).Lab.Ordinals, 1e-9);
            Near(lab, new Color(color.ADCS).Lab.Ordinals, 1e-9);
            // CMYK and HSL are compared through the RGB hex string, so agreement is only needed to
            // the byte.
            Assert.Equal(color.RGB.Hex, new Color(color.CMYK).RGB.Hex);
            Assert.Equal(color.RGB.Hex, new Color(color.HSL).RGB.Hex);
            // RGB is byte-quantised, so rebuilding from it only holds L* within 1.
            Assert.InRange(new Color(color.RGB).Lab.CieL, lab[0] - 1, lab[0] + 1);
            Assert.Equal(new ACCCalculator().GetFormattedExternalACCFromLab(lab), color.ACC.External);
            Assert.Equal(new MPCalculator().GetMPFromLab(lab), color.MasterPalette.Formatted);

            byte[] rgb = new byte[3];
            calculator.GetRGBFromLAB(lab, ref rgb);
            Assert.Equal(rgb, Container.Resolve<ILabConverter>().GetRGBFromLAB(color.Lab).Ordinals);

            // A 31-point curve is taken to the weight table's geometry (400-700 nm every 20 nm).
            var curve31 = new ReflectionCurve(Enumerable.Range(0, 31).Select(i => Sample[(i + 1) / 2]).ToArray(), 400, 10);
            var curve16 = new ReflectionCurveConverter().ConvertGeometry(curve31, fromCurve.ReflectionCurve.Geometry);
            Assert.Equal(fromCurve.ReflectionCurve.Geometry, curve16.Geometry);
            // The resampled curve is not identical to Sample, so only L* within 1 is required.
            Assert.InRange(new Color(curve16).Lab.CieL, lab[0] - 1, lab[0] + 1);

            // Setting the curve's geometry converts it the same way; no other target is supported.
            curve31.Geometry = curve16.Geometry;
            Assert.Equal(curve16.Ordinals, curve31.Ordinals);
            // A 36-point 380 nm geometry as the target must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new ReflectionCurve(new double[31], 400, 10).Geometry = new ReflectionCurve(new double[36], 380, 10).Geometry);
        }

        [Fact]
        public void ColorClassesGiveFamilyAndSensation()
        {
            var classes = Container.Resolve<IColorClassesCalculator>();
            // A local helper wraps each Lab triple in a Color before classifying it.
            IColorClassesInfo Of(double l, double a, double b) => classes.DetermineColorClasses(new Color(new Lab(l, a, b)));

            var white = Of(97, 0.5, 2);
            Assert.Equal((ColorFamily.White, ColorSensation.Pure), (white.ColorFamily, white.ColorSensation));
            var red = Of(45, 60, 35);
            Assert.Equal((ColorFamily.Red, ColorSensation.Pure), (red.ColorFamily, red.ColorSensation));
            var mutedBlue = Of(30, -5, -25);
            Assert.Equal((ColorFamily.Blue, ColorSensation.Muted), (mutedBlue.ColorFamily, mutedBlue.ColorSensation));
            Assert.Equal(ColorFamily.WarmNeutral, Of(60, 2, 6).ColorFamily);
            // At the same L* and |a*|, |b*|, only the signs decide the family: (2, 6) is warm and
            // (−2, −6) is cool.
            Assert.Equal(ColorFamily.CoolNeutral, Of(60, -2, -6).ColorFamily);
        }

        [Fact]
        public void ColorSchemesFollowTheColoursDepthChromaAndHue()
        {
            var schemes = Container.Resolve<IColorSchemeCalculator>();
            var color = new Color(new Lab(55, 40, 30));
            var (neutral1, neutral2, tonal1, tonal2, designer1, designer2) = schemes.CalculateSchemedColors(color);

            foreach (var c in new[] { neutral1, neutral2, tonal1, tonal2 })
                Assert.Equal(color.ADCS.Hue, c.ADCS.Hue, 6);
            foreach (var c in new[] { designer1, designer2 })
                Assert.Equal((color.ADCS.Hue + 180) % 360, c.ADCS.Hue, 6);
            foreach (var c in new[] { neutral1, neutral2 })
                Assert.InRange(c.ADCS.Chroma, 5, 25);
            Assert.True(tonal1.ADCS.Chroma > neutral1.ADCS.Chroma);
        }

        [Fact]
        public void SmallerHelpersGiveBoxesStringsCurvesAndDepths()
        {
            // dEcmc box: its lightness edge lies at dEcmc 1 from the centre, and it is symmetric.
            var calculator = new Calculator();
            // Only box[1], box[2] and box[3] are checked. box[1] is used as the L* offset, and
            // box[2] must equal box[3].
            var box = new FinddEcmc().dLabFromdEcmc(WeightTableTypes.Internal, new[] { 50.0, 20, 10 }, 1.0);
            double[] centre = new double[3], edge = new double[3];
            double dEcmc = 0;
            calculator.GetLChFromLab(new[] { 50.0, 20, 10 }, ref centre);
            // Moving L* by box[1] alone must land exactly on dEcmc 1 (nine decimals).
            calculator.GetLChFromLab(new[] { 50.0 + box[1], 20, 10 }, ref edge);
            calculator.GetdEcmc(centre, edge, ref dEcmc, 1.0);
            Assert.Equal(1.0, dEcmc, 9);
            Assert.Equal(box[2], box[3], 9);

            // The points in the a-L plane lie at the asked dEcmc from the centre.
            var centreLab = new[] { 50.0, 30, 0 };
            calculator.GetLChFromLab(centreLab, ref centre);
            // Each point returned for the arguments (30, false, 4, 0) must lie at dEcmc 30 from
            // the centre to two decimals.
            foreach (var point in new FinddEcmc().GetLabsAtdEDistance_aL(centreLab, 30, false, 4, 0))
            {
                calculator.GetLChFromLab(point, ref edge);
                calculator.GetdEcmc(centre, edge, ref dEcmc, 1.0);
                Assert.Equal(30, dEcmc, 2);
            }

            var mp = new MPCalculator();
            // A code generated from Lab must pass validation, and the two-character "XX" must
            // fail.
            Assert.True(mp.ValidateMP(mp.GetMPFromLab(new[] { 50.0, 20, 10 }), true));
            Assert.False(mp.ValidateMP("XX", true));
            var acc = new ACCCalculator();
            Assert.True(acc.ValidateExternalACC(acc.GetFormattedExternalACCFromLab(new[] { 50.0, 20, 10 }), true));

            // 31 points: the 16-point value is the 1/4-1/2-1/4 mean around each 20 nm wavelength.
            var r31 = Enumerable.Range(0, 31).Select(i => i / 30.0).ToArray();
            var r16 = new ReflectionRangeConverter().Execute(r31);
            Assert.Equal(16, r16.Length);
            // On the ramp i/30, r16[1] = (r31[1] + 2·r31[2] + r31[3]) / 4 = (1 + 4 + 3) / 120 =
            // 2/30 = r31[2], so a linear curve keeps its centre value.
            Assert.Equal(r31[2], r16[1], 12);

            // DIN 53235: a batch equal to the standard has 100 % strength, a deeper one more; only D65/10°.
            double[] same = new double[1], deeper = new double[1], scd = new double[5];
            // It returns true for D65/10°, and identical standard and batch give 100 to one
            // decimal.
            Assert.True(calculator.GetStandardColorDepth(Scaled(1.5), Scaled(1.5), ColorStrengthMethods.BDepth_1_1, ref same));
            Assert.Equal(100, same[0], 1);
            // The batch Scaled(1.2) reflects less than the standard Scaled(1.5), so its strength
            // exceeds 100.
            calculator.GetStandardColorDepth(Scaled(1.5), Scaled(1.2), ColorStrengthMethods.BDepth_1_1, ref deeper);
            Assert.True(deeper[0] > 100);
            Assert.True(calculator.GetStandardColorDepth(Scaled(1.5), ref scd));
            // The same call with illuminant A and a 10° observer returns false.
            Assert.False(new Calculator(Illuminants.A, Observers.CIE10degree).GetStandardColorDepth(Scaled(1.5), ref scd));
        }

        [Fact]
        public void UnitConverterJoinsVolumeAndMassByDensity()
        {
            // The factor is relative to litre or kilogram (0.001 for millilitre and gram); the
            // flag is true for the volume units here and false for gram.
            var millilitre = new UnitModel(0.001, true);
            var gram = new UnitModel(0.001, false);
            var litre = new UnitModel(1, true);

            // 48 shots of 1/48 US fl oz (0.616125 ml) are 2 shots of 14.787 ml; 1 l of density 1.3 weighs 1300 g.
            Assert.Equal(2.0, UnitConverter.ConvertNumberOfShots(48, null, new ShotsizeModel(0.616125, millilitre), new ShotsizeModel(14.787, millilitre)), 3);
            Assert.Equal(1300.0, UnitConverter.ConvertAmount(1, 1.3, litre, gram), 9);
            Assert.Equal(1.0, UnitConverter.ConvertAmount(1300, 1.3, gram, litre), 9);
            // 13 shots of 1 g at density 1.3 are 13 / 1.3 = 10 ml, which is 10 shots of 1 ml.
            Assert.Equal(10.0, UnitConverter.ConvertNumberOfShots(13, 1.3, new ShotsizeModel(1, gram), new ShotsizeModel(1, millilitre)), 9);
            // A volume-to-mass conversion without a density throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => UnitConverter.ConvertAmount(1, null, litre, gram));
        }

        [Fact]
        public void DataColorGlossAboveTheTableIsFullGloss2014()
        {
            // DataColor gloss 86.3 and above is the top of the table: Gloss2014 100.
            double gloss2014 = 0;
            // An input of 90 lies above the table's top entry, so the output is clamped to the
            // table maximum.
            new Calculator().GetGloss2014FromDataColorGloss(90, ref gloss2014);
            Assert.Equal(100, gloss2014, 9);
        }
    }
}
