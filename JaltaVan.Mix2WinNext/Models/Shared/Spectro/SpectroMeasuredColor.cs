/*
 * Measured color model built on MeasuredSample, fixed to 16 reflection values starting at 400 in
 * steps of 20. It can be created from reflections or from an existing sample, which recomputes the
 * colors. It can also be created from a Lab triple alone, which leaves the reflections zero and
 * sets only Lab and RGB. ModifyReflection shifts a color by L, C and h deltas: it finds the XYZ
 * change the shift needs, spreads that change over the 16 reflection values with three fixed
 * per-point tables, then recomputes the colors. The explicit ISpectroMeasuredColor members forward
 * to the inherited members.
 */
using JaltaVan.Mix2WinNext.Common;
using System;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorSpaces;
using static JaltaVan.Valviza.ColorSpaces.EnumTypes;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    public class SpectroMeasuredColor : MeasuredSample, ISpectroMeasuredColor
    {
        /// <summary>
        /// Fixed geometry for every spectrum this class builds: 16 points from 400 to 400 + 15 * 20
        /// = 700.
        /// </summary>
        private const int _startWaveLength = 400;
        private const int _waveLengthInterval = 20;
        private const int _waveLengthCount = 16;

        /// <summary>
        /// Per-point tables filled by InitMatrixes and read only in ModifyReflection; their length
        /// must match _waveLengthCount, since the loop there indexes all 16 entries.
        /// </summary>
        private readonly double[] _bx = new double[_waveLengthCount];
        private readonly double[] _by = new double[_waveLengthCount];
        private readonly double[] _bz = new double[_waveLengthCount];

        /// <summary>
        /// Starts with an all-zero 16-point reflection set.
        /// </summary>
        public SpectroMeasuredColor()
            : base(new ReflectionsInfo(_startWaveLength, _waveLengthInterval, _waveLengthCount, new double[_waveLengthCount]), true)
        {
        }

        /// <summary>
        /// Expects at least three values in L, a, b order; fewer values throw
        /// IndexOutOfRangeException.
        /// </summary>
        public SpectroMeasuredColor(double[] cieLab)
            : base(new ReflectionsInfo(_startWaveLength, _waveLengthInterval, _waveLengthCount, new double[_waveLengthCount]), true)
        {
            LabD65_10.L = cieLab[0];
            LabD65_10.A = cieLab[1];
            LabD65_10.B = cieLab[2];
            // LabOnly marks a color given by Lab alone, since its reflections stay all zero.
            LabOnly = true;
            // RGB is derived from the same Lab values through RgbColor, not from the zero
            // reflections.
            var rgb = new RgbColor(new LabColor(cieLab));
            RGBD65_10.R = rgb.Red;
            RGBD65_10.G = rgb.Green;
            RGBD65_10.B = rgb.Blue;
        }

        /// <summary>
        /// Takes the sample's reflections and then recalculates the color values from them.
        /// </summary>
        public SpectroMeasuredColor(MeasuredSample sample)
            : base(sample.Reflections, true)
        {
            CalculateColorsFromReflections();
        }

        public SpectroMeasuredColor(ReflectionsInfo reflections)
            : base(reflections, true)
        {
        }

        public SpectroMeasuredColor(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflections, double glossCorrection = 0.0, bool glossCorrected = false)
            : base(startWavelength, wavelengthInterval, wavelengthCount, reflections, glossCorrection, glossCorrected, true)
        {
        }

        public double[] ReflectionsNotGlossCorrected { get; set; }

        public double Gloss2014Correction { get; set; }

        /// <summary>
        /// Returns RGB Hash for the measured color
        /// </summary>
        public string Rgb => "#" + new RgbColor(RGBD65_10.R, RGBD65_10.G, RGBD65_10.B, 255).ToRgbHexString();

        public bool LabOnly { get; }

        /// <summary>
        /// Builds a new Color on each access from the current D65 10-degree LCh values, the fixed
        /// 400/20/16 geometry and the EASYRGB_2 matrix.
        /// </summary>
        public Color Color
        {
            get
            {
                return new Color(
                    new LCh(
                        LChD65_10.L,
                        LChD65_10.C,
                        LChD65_10.H),
                        Illuminants.D65,
                        Observers.CIE10degree,
                        _startWaveLength,
                        _waveLengthInterval,
                        _waveLengthCount,
                        RGBCalculationMatrices.EASYRGB_2);
            }
        }

        /// <summary>
        /// Replaces this color's reflections so that its D65 10-degree LCh moves by dL, dC and dh.
        /// The point count comes from refl's geometry: first 400, last 700 and interval 20 give 1 +
        /// 300 / 20 = 16, and integer division drops any remainder. This method does not write to
        /// refl.
        /// </summary>
        public void ModifyReflection(Reflections refl, double dL, double dC, double dh)
        {
            var reflInfo = new ReflectionsInfo(
                new ReflectionsInfo(
                    refl.ReflectionsData.Geometry.FirstWavelength,
                    refl.ReflectionsData.Geometry.WavelengthInterval,
                    1 + (refl.ReflectionsData.Geometry.LastWavelength - refl.ReflectionsData.Geometry.FirstWavelength) / refl.ReflectionsData.Geometry.WavelengthInterval,
                    refl.ReflectionsData.Reflections,
                    refl.ReflectionsData.ReflectionsSCE));

            // With no reflection values the method returns and leaves the color unchanged.
            if (reflInfo.Reflection == null)
            {
                return;
            }

            // The clone keeps the scaling below from writing into the caller's array.
            var dblReflOrg = (double[])reflInfo.Reflection.Clone();
            var dblReflNew = new double[_waveLengthCount];

            var calculator = new Calculator();

            // The tables must be filled before the loop below reads them.
            InitMatrixes();

            var dblReflection = new double[_waveLengthCount];

            // More than 16 values go through ReflectionRangeConverter to produce the working
            // array. Sixteen or fewer are copied into a 16-element array, so a shorter input
            // leaves the trailing points at zero.
            if (dblReflOrg.Length > _waveLengthCount)
            {
                dblReflection = new ReflectionRangeConverter().Execute(dblReflOrg);
            }
            else
            {
                dblReflOrg.CopyTo(dblReflection, 0);
            }

            // The calculator uses the same range as the working array: 400 to 700 in steps of 20.
            calculator.SetReflectionGeometry(_startWaveLength, _waveLengthInterval, 700);
            calculator.SetObservationConfig(
                Valviza.ColorCalculations.Interop.Illuminants.D65,
                Valviza.ColorCalculations.Interop.Observers.CIE10degree);

            var dblXxyz = new double[3];
            // The original color is taken from reflections to XYZ, then to Lab, then to LCh, under
            // D65 and the 10-degree observer.
            calculator.GetXYZFromReflections(dblReflection, ref dblXxyz);

            var dblLab = new double[3];
            var dblLch = new double[3];
            calculator.GetLabFromXYZ(dblXxyz, ref dblLab);
            calculator.GetLChFromLab(dblLab, ref dblLch);

            // The deltas go to L, C and h in that order. The shifted LCh is then converted back to
            // Lab and to XYZ.
            dblLch[0] += dL;
            dblLch[1] += dC;
            dblLch[2] += dh;

            var dblXyzNew = new double[3];
            var dblLabNew = new double[3];
            calculator.GetLabFromLCh(dblLch, ref dblLabNew);
            calculator.GetXYZFromLab(dblLabNew, ref dblXyzNew);

            double dX = 0.0, dY = 0.0, dZ = 0.0;

            // This XYZ difference between the shifted and the original color is what the tables
            // spread over the points.
            dX = dblXyzNew[0] - dblXxyz[0];
            dY = dblXyzNew[1] - dblXxyz[1];
            dZ = dblXyzNew[2] - dblXxyz[2];

            // Each value is multiplied by 100 here and divided by 100 inside the formula below, so
            // the scaling cancels before the tables are applied.
            for (int i = 0; i < dblReflection.Length; i++)
            {
                dblReflection[i] *= 100.0;
            }

            for (int i = 0; i < _waveLengthCount; i++)
            {
                // Each point gets its original value plus dX, dY and dZ weighted by that point's
                // table entries, then multiplied by 100. For example, 0.50 plus a weighted sum of
                // 0.02 gives 52, while a sum of -0.60 gives -10.
                dblReflNew[i] = (dblReflection[i] / 100 + dX * _bx[i] + dY * _by[i] + dZ * _bz[i]) * 100;

                // Clamping keeps every point within 0 to 100, so the -10 above becomes 0.
                if (dblReflNew[i] < 0.0)
                {
                    dblReflNew[i] = 0.0;
                }

                if (dblReflNew[i] > 100.0)
                {
                    dblReflNew[i] = 100.0;
                }
            }

            // Dividing by 100 brings each value back into the 0 to 1 range.
            for (int i = 0; i < dblReflNew.Length; i++)
            {
                dblReflNew[i] /= 100;
            }

            // The new reflections always use the class's fixed 400/20/16 geometry, whatever refl's
            // geometry was.
            Reflections = new ReflectionsInfo(_startWaveLength, _waveLengthInterval, _waveLengthCount, dblReflNew, 0.0);
            CalculateColorsFromReflections();
        }

        /// <summary>
        /// Fills the three tables with fixed values, one per point. It runs on every
        /// ModifyReflection call and writes the same entries each time, so repeated calls see
        /// identical tables.
        /// </summary>
        private void InitMatrixes()
        {
            _bx[0] = 0.003809999907389283;
            _bx[1] = 0.0034600000362843275;
            _bx[2] = 0.0020200000144541264;
            _bx[3] = -0.00031999999191612005;
            _bx[4] = -0.004559999797493219;
            _bx[5] = -0.009569999761879444;
            _bx[6] = -0.012210000306367874;
            _bx[7] = -0.01143999956548214;
            _bx[8] = -0.006300000008195639;
            _bx[9] = 0.004780000075697899;
            _bx[10] = 0.02054000087082386;
            _bx[11] = 0.031150000169873238;
            _bx[12] = 0.0356299988925457;
            _bx[13] = 0.03796999901533127;
            _bx[14] = 0.03884999826550484;
            _bx[15] = 0.03889999911189079;

            _by[0] = -0.00332;
            _by[1] = -0.00404;
            _by[2] = -0.00274;
            _by[3] = 0.00009;
            _by[4] = 0.00599;
            _by[5] = 0.01370;
            _by[6] = 0.01962;
            _by[7] = 0.02161;
            _by[8] = 0.01844;
            _by[9] = 0.00872;
            _by[10] = -0.00656;
            _by[11] = -0.01705;
            _by[12] = -0.02165;
            _by[13] = -0.02438;
            _by[14] = -0.02542;
            _by[15] = -0.02537;

            _bz[0] = 0.00614;
            _bz[1] = 0.00944;
            _bz[2] = 0.01005;
            _bz[3] = 0.00967;
            _bz[4] = 0.00801;
            _bz[5] = 0.00525;
            _bz[6] = 0.00194;
            _bz[7] = -0.00079;
            _bz[8] = -0.00255;
            _bz[9] = -0.00320;
            _bz[10] = -0.00261;
            _bz[11] = -0.00214;
            _bz[12] = -0.00172;
            _bz[13] = -0.00099;
            _bz[14] = -0.00066;
            _bz[15] = -0.00078;
        }

        /// <summary>
        /// Explicit interface members forward to the inherited members of the same name, so access
        /// through ISpectroMeasuredColor reads and writes the same state.
        /// </summary>
        ReflectionsInfo ISpectroMeasuredColor.Reflections
        {
            get => Reflections;
            set => Reflections = value;
        }

        ReflectionsInfo ISpectroMeasuredColor.TlBackgroundReflections
        {
            get => TlBackgroundReflections;
            set => TlBackgroundReflections = value;
        }

        LabInfo ISpectroMeasuredColor.LabSpectro
        {
            get => LabSpectro;
            set => LabSpectro = value;
        }

        /// <summary>
        /// Lab, LCh and RGB values are read-only through the interface. Reflections,
        /// TlBackgroundReflections, LabSpectro and TlLayerThickness can also be set through it.
        /// </summary>
        LabInfo ISpectroMeasuredColor.LabD65_10 => LabD65_10;

        LabInfo ISpectroMeasuredColor.LabA_10 => LabA_10;

        LabInfo ISpectroMeasuredColor.LabTL84_10 => LabTL84_10;

        LChInfo ISpectroMeasuredColor.LChD65_10 => LChD65_10;

        LChInfo ISpectroMeasuredColor.LChA_10 => LChA_10;

        LChInfo ISpectroMeasuredColor.LChTL84_10 => LChTL84_10;

        RGBInfo ISpectroMeasuredColor.RGBSpectro => RGBSpectro;

        RGBInfo ISpectroMeasuredColor.RGBA_10 => RGBA_10;

        RGBInfo ISpectroMeasuredColor.RGBD65_10 => RGBD65_10;

        double ISpectroMeasuredColor.SpectroCalc_dEcmc => SpectroCalc_dEcmc;

        double ISpectroMeasuredColor.TlLayerThickness
        {
            get => TlLayerThickness;
            set => TlLayerThickness = value;
        }
    }
}
