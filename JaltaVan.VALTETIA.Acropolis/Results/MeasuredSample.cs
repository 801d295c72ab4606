namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using System;
    using JaltaVan.Valviza.ColorCalculations;
    using JaltaVan.Valviza.ColorCalculations.Interop;

    /// <summary>
    /// Container for multiple measurements.
    /// </summary>
    public class MeasuredSample
    {
        /// <summary>
        /// Lab D65 10
        /// </summary>
        private LabInfo _Lab_D65_10;

        /// <summary>
        /// LCh D65 10
        /// </summary>
        private LChInfo _LCh_D65_10;

        /// <summary>
        /// RGB D65 10
        /// </summary>
        private RGBInfo _RGB_D65_10;

        /// <summary>
        /// Lab A 10
        /// </summary>
        private LabInfo _Lab_A_10;

        /// <summary>
        /// LCh A 10
        /// </summary>
        private LChInfo _LCh_A_10;

        /// <summary>
        /// RGB A 10
        /// </summary>
        private RGBInfo _RGB_A_10;

        /// <summary>
        /// Lab TL84 10
        /// </summary>
        private LabInfo _Lab_TL84_10;

        /// <summary>
        /// LCh TL84 10
        /// </summary>
        private LChInfo _LCh_TL84_10;

        /// <summary>
        /// RGB TL84 10
        /// </summary>
        private RGBInfo _RGB_TL84_10;

        /// <summary>
        /// The _ lab_ spectro
        /// </summary>
        private LabInfo _Lab_Spectro;

        /// <summary>
        /// The _ L ch_ spectro
        /// </summary>
        private LChInfo _LCh_Spectro;

        /// <summary>
        /// The _ RG b_ spectro
        /// </summary>
        private RGBInfo _RGB_Spectro;

        /// <summary>
        /// The _d ecmc_ spectro_ calc
        /// </summary>
        private double _dEcmc_Spectro_Calc;

        /// <summary>
        /// _reflections
        /// </summary>
        private ReflectionsInfo _reflections;

        /// <summary>
        /// _tl background reflections
        /// </summary>
        private ReflectionsInfo _tlBackgroundReflections;

        /// <summary>
        /// _tl layer thickness
        /// </summary>
        private double _tlLayerThickness;

        /// <summary>
        /// If true the internal D65 10 degree weighttable is used.
        /// </summary>
        private bool _internalWeightTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredSample" /> class.
        /// </summary>
        public MeasuredSample()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredSample" /> class.
        /// </summary>
        /// <param name="startWavelength">
        /// The start wavelength.
        /// </param>
        /// <param name="wavelengthInterval">
        /// The wavelength interval.
        /// </param>
        /// <param name="wavelengthCount">
        /// The wavelength count.
        /// </param>
        /// <param name="reflections">
        /// The reflections.
        /// </param>
        /// <param name="glossCorrection">Gloss Correction</param>
        /// <param name="glossCorrected">Gloss Corrected</param>
        /// <param name="internalWeightTable">Uses internal D65 10 degree weighttable</param>
        public MeasuredSample(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflections, double glossCorrection = 0, bool glossCorrected = false, bool internalWeightTable = true)
            : this(new ReflectionsInfo(startWavelength, wavelengthInterval, wavelengthCount, reflections, glossCorrection, glossCorrected), internalWeightTable)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredSample" /> class which also contains a reflection set collected using SCE.
        /// </summary>
        /// <param name="startWavelength">The start wavelength.</param>
        /// <param name="wavelengthInterval">The wavelength interval.</param>
        /// <param name="wavelengthCount">The wavelength count.</param>
        /// <param name="reflections">The reflections.</param>
        /// <param name="reflectionsSCE">The reflections SCE.</param>
        /// <param name="glossCorrection">Gloss Correction</param>
        /// <param name="glossCorrected">Gloss Corrected</param>
        /// <param name="internalWeightTable">Uses internal D65 10 degree weighttable</param>
        public MeasuredSample(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflections, double[] reflectionsSCE, double glossCorrection = 0, bool glossCorrected = false, bool internalWeightTable = true)
            : this(new ReflectionsInfo(startWavelength, wavelengthInterval, wavelengthCount, reflections, reflectionsSCE, glossCorrection, glossCorrected), internalWeightTable)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredSample" /> class.
        /// </summary>
        /// <param name="reflections">
        /// The reflections.
        /// </param>
        /// <param name="internalWeightTable">
        /// Uses internal D65 10 degree weighttable.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The parameter reflections is null.
        /// </exception>
        public MeasuredSample(ReflectionsInfo reflections, bool internalWeightTable = true)
        {
            // Colours are computed immediately, so a sample built this way has all its D65, A and
            // TL84 values. With the parameterless constructor they stay null until Reflections is
            // set and CalculateColorsFromReflections is called.
            if (reflections == null)
            {
                throw new ArgumentNullException("reflections");
            }

            this._reflections = reflections;
            // The TL background and thickness start empty and can be set later through their
            // properties. CalculateColorsFromReflections does not use them.
            this._tlBackgroundReflections = null;
            this._tlLayerThickness = 0.0;

            this._internalWeightTable = internalWeightTable;

            this.CalculateColorsFromReflections();
        }

        /// <summary>
        /// Calculates all color variables from the reflections.
        /// </summary>
        public void CalculateColorsFromReflections()
        {
            // Reads Reflections, so this throws NullReferenceException when no reflections were
            // set. The same four buffers are reused by every illuminant block.
            double[] xyz = new double[3];
            double[] l_ch = new double[3];
            double[] lab = new double[3];
            byte[] rgb = new byte[3];

            JaltaVan.Valviza.ColorCalculations.Calculator calculator = new JaltaVan.Valviza.ColorCalculations.Calculator(_internalWeightTable ? WeightTableTypes.Internal : WeightTableTypes.External);

            // The end wavelength is derived from start, interval and count. For example, start
            // 400, interval 10 and count 31 give 400 + 10 × 30 = 700. A count of zero gives an end
            // below the start.
            calculator.SetReflectionGeometry(this._reflections.StartWavelength, this._reflections.WavelengthInterval, this._reflections.StartWavelength + (this._reflections.WavelengthInterval * (this._reflections.WavelengthCount - 1)));

            calculator.GetXYZFromLab(this._reflections.LabD6510, ref xyz); //We need to complicated calc with for the conversion (back) to satisfy the recalculation...
            calculator.GetRGBFromXYZ(xyz, RGBCalculationMatrices.EASYRGB_2, ref rgb);
            // The spectro values come from the Lab stored with the reflections, not from the
            // spectrum. They run before any SetObservationConfig call, so they use the
            // calculator's starting settings.
            calculator.GetLChFromLab(this._reflections.LabD6510, ref l_ch);
            this._RGB_Spectro = new RGBInfo(rgb[0], rgb[1], rgb[2]);
            this._LCh_Spectro = new LChInfo(l_ch);

            // The D65 block must also stay ahead of the A and TL84 switches below, because it
            // relies on the calculator's starting settings.
            calculator.GetXYZFromReflections(this._reflections.Reflection, ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);
            calculator.GetRGBFromXYZ(xyz, RGBCalculationMatrices.EASYRGB_2, ref rgb);
            calculator.GetLChFromLab(lab, ref l_ch);
            this._Lab_D65_10 = new LabInfo(lab);
            this._RGB_D65_10 = new RGBInfo(rgb[0], rgb[1], rgb[2]);
            this._LCh_D65_10 = new LChInfo(l_ch);

            // A and TL84 reconfigure the same calculator. Each block recomputes xyz from the
            // spectrum first, so no values carry over between illuminants.
            calculator.SetObservationConfig(Illuminants.A, Observers.CIE10degree);

            calculator.GetXYZFromReflections(this._reflections.Reflection, ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);
            calculator.GetRGBFromXYZ(xyz, RGBCalculationMatrices.EASYRGB_2, ref rgb);
            calculator.GetLChFromLab(lab, ref l_ch);
            this._Lab_A_10 = new LabInfo(lab);
            this._RGB_A_10 = new RGBInfo(rgb[0], rgb[1], rgb[2]);
            this._LCh_A_10 = new LChInfo(l_ch);

            calculator.SetObservationConfig(Illuminants.TL84, Observers.CIE10degree);

            calculator.GetXYZFromReflections(this._reflections.Reflection, ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);
            calculator.GetRGBFromXYZ(xyz, RGBCalculationMatrices.EASYRGB_2, ref rgb);
            calculator.GetLChFromLab(lab, ref l_ch);
            this._Lab_TL84_10 = new LabInfo(lab);
            this._RGB_TL84_10 = new RGBInfo(rgb[0], rgb[1], rgb[2]);
            this._LCh_TL84_10 = new LChInfo(l_ch);

            // Compares the LCh computed from the spectrum with the LCh derived from the stored
            // Lab. A large value means the two disagree.
            double tmp_dEcmc = 0;
            calculator.GetdEcmc(_LCh_D65_10.ToDoubleArray(), _LCh_Spectro.ToDoubleArray(), ref tmp_dEcmc, 1.0);
            this._dEcmc_Spectro_Calc = tmp_dEcmc;
        }
        #region "Properties"

        /// <summary>
        /// Gets Lab D6510
        /// </summary>
        /// <value>
        /// The lab d6510.
        /// </value>
        public LabInfo LabD65_10
        {
            get
            {
                return this._Lab_D65_10;
            }
        }

        /// <summary>
        /// Gets LCh D6510
        /// </summary>
        /// <value>
        /// The l ch d6510.
        /// </value>
        public LChInfo LChD65_10
        {
            get
            {
                return this._LCh_D65_10;
            }
        }

        /// <summary>
        /// Gets Lab A10
        /// </summary>
        /// <value>
        /// The lab A10.
        /// </value>
        public LabInfo LabA_10
        {
            get
            {
                return this._Lab_A_10;
            }
        }

        /// <summary>
        /// Gets LCh A10
        /// </summary>
        /// <value>
        /// The l ch A10.
        /// </value>
        public LChInfo LChA_10
        {
            get
            {
                return this._LCh_A_10;
            }
        }

        /// <summary>
        /// Gets Lab TL84
        /// </summary>
        /// <value>
        /// The lab tl84.
        /// </value>
        public LabInfo LabTL84_10
        {
            get
            {
                return this._Lab_TL84_10;
            }
        }

        /// <summary>
        /// Gets LCh TL84
        /// </summary>
        /// <value>
        /// The l ch tl84.
        /// </value>
        public LChInfo LChTL84_10
        {
            get
            {
                return this._LCh_TL84_10;
            }
        }

        /// <summary>
        /// Gets or sets Lab Spectro
        /// </summary>
        /// <value>
        /// The lab Spectro.
        /// </value>
        public LabInfo LabSpectro
        {
            get
            {
                return this._Lab_Spectro;
            }

            // Only this setter writes LabSpectro. CalculateColorsFromReflections neither reads nor
            // writes it; RGBSpectro and SpectroCalc_dEcmc come from Reflections.LabD6510 instead.
            set
            {
                this._Lab_Spectro = value;
            }
        }

        /// <summary>
        /// Gets the spectro calc d ecmc.
        /// </summary>
        /// <value>
        /// The spectro calc d ecmc.
        /// </value>
        public double SpectroCalc_dEcmc
        {
            get
            {
                return this._dEcmc_Spectro_Calc;
            }
        }

        /// <summary>
        /// Gets RGB D6510
        /// </summary>
        /// <value>
        /// The r g b_ d6510.
        /// </value>
        public RGBInfo RGBD65_10
        {
            get
            {
                return this._RGB_D65_10;
            }
        }

        /// <summary>
        /// Gets RGB A10
        /// </summary>
        /// <value>
        /// The r g b_ A10.
        /// </value>
        public RGBInfo RGBA_10
        {
            get
            {
                return this._RGB_A_10;
            }
        }

        /// <summary>
        /// Gets RGB Spectro
        /// </summary>
        /// <value>
        /// The RGB spectro.
        /// </value>
        public RGBInfo RGBSpectro
        {
            get
            {
                return this._RGB_Spectro;
            }
        }

        /// <summary>
        /// Gets or sets the reflections.
        /// </summary>
        /// <value>
        /// The reflections.
        /// </value>
        public ReflectionsInfo Reflections
        {
            get
            {
                return this._reflections;
            }

            // Setting Reflections does not recalculate anything. Call
            // CalculateColorsFromReflections afterwards, otherwise the colour properties still
            // describe the previous reflections.
            set
            {
                this._reflections = value;
            }
        }

        /// <summary>
        /// Gets or sets the TlBackgroundReflections.
        /// </summary>
        /// <value>
        /// The Tl Background reflections.
        /// </value>
        public ReflectionsInfo TlBackgroundReflections
        {
            get
            {
                return this._tlBackgroundReflections;
            }

            set
            {
                this._tlBackgroundReflections = value;
            }
        }

        /// <summary>
        /// Gets or sets the Tl Layer thickness (in um) related to the reflection.
        /// </summary>
        /// <value>
        /// The Tl layer thickness.
        /// </value>
        public double TlLayerThickness
        {
            get
            {
                return this._tlLayerThickness;
            }

            set
            {
                this._tlLayerThickness = value;
            }
        }

        #endregion (Properties)

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // _Lab_D65_10 is null until colours are computed, so this throws
            // NullReferenceException on a sample from the parameterless constructor.
            return this._Lab_D65_10.ToString();
        }
    }
}
