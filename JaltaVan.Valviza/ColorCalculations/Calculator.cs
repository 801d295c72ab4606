/*
 * Computes colour values from spectral reflectance data for one measurement setup. Reflectances
 * are weighted into XYZ with illuminant and observer tables from WeightTableProvider, then
 * converted among XYZ, Lab, LCh, Luv, xyY, Hunter Lab, RGB, CMY and CMYK, and turned into colour
 * differences, whiteness, yellowness, tint, contrast, colour depth and gloss figures. Colorant K
 * and S values are turned into predicted reflectance with the Kubelka-Munk and Saunderson
 * formulas. The constructors and Set methods fill instance state that most calculations read:
 * weights, white point, wavelength geometry, Saunderson constants, difference factors, the RGB
 * matrix choice and the stored standard samples. Robustness, hiding, colour-strength and
 * colour-inconstancy work goes to helper objects that the Init methods build from the settings
 * current at that moment.
 */
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Valviza.ColorCalculations.WeightTables;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace JaltaVan.Valviza.ColorCalculations
{
    /// <summary>
    /// One instance holds one colour-measurement configuration, and most results depend on which
    /// Set calls ran before them. Several conversions write into the same scratch arrays on the
    /// instance, so one Calculator should not run conversions on two threads at once.
    /// </summary>
    public class Calculator : ICalculator
    {
        #region Private Variables
        private static readonly double DEG2RAD = (Math.PI / 180.0);
        private static readonly double RAD2DEG = (180.0 / Math.PI);
        /// <summary>
        /// Exponent for the cube roots in the Lab, Luv and Gloss2014 inverse formulas.
        /// </summary>
        public static readonly double ONETHIRD = 1.0 / 3.0;
        /// <summary>
        /// Threshold on a white-normalised X/Xn, Y/Yn or Z/Zn value. Above it, GetLabFromXYZ and
        /// GetLuvFromXYZ take a cube root. At or below it they use the linear near-black branch of
        /// the CIE formula.
        /// </summary>
        private static readonly double LAB_FROM_XYZ_BORDER = 0.008856451679035631;
        /// <summary>
        /// Slope of the linear near-black branch. GetLabFromXYZ maps t to (m·t + 16)/116 with it,
        /// and GetLuvFromXYZ uses m·t directly as L*.
        /// </summary>
        private static readonly double LAB_FROM_XYZ_M = 903.2962962962963; //= m
        /// <summary>
        /// The reverse conversion compares the intermediate f value (for example (L*+16)/116) with
        /// this border, not the normalised XYZ value. That is why it differs from
        /// LAB_FROM_XYZ_BORDER.
        /// </summary>
        private static readonly double XYZ_FROM_LAB_BORDER = 6.0 / 29.0;
        /// <summary>
        /// Static readonly fields are initialised in text order, so this product needs
        /// XYZ_FROM_LAB_BORDER to stay declared above it. Otherwise it would read 0.
        /// </summary>
        private static readonly double XYZ_FROM_LAB_M = 3 * XYZ_FROM_LAB_BORDER * XYZ_FROM_LAB_BORDER;
        /// <summary>
        /// Subtracted from f in the linear branch of GetXYZFromLab, giving (f −
        /// 16/116)·3·(6/29)²·Xn.
        /// </summary>
        private static readonly double SIXTEENOVER116 = 16.0 / 116.0;
        /// <summary>
        /// CIEDE2000 compares the seventh power of a mean chroma with this value. When the mean
        /// chroma is exactly 25, the ratio C⁷/(C⁷+25⁷) is 0.5.
        /// </summary>
        private static readonly double TWENTYFIVEPOWERSEVEN = Math.Pow(25, 7);
        /// <summary>
        /// Coefficients of the linear inverse that GetdYFromGloss2014 uses for Gloss2014 values up
        /// to 10.65. Worked check: 0.12195 × 10.65 − 0.29878 ≈ 1.0, the dY where GetGloss2014
        /// leaves its linear piece.
        /// </summary>
        private static readonly double GLOSS2014_0000_1065_alpha = 0.12195121951219513;
        private static readonly double GLOSS2014_0000_1065_beta = -0.29878048780487804;
        /// <summary>
        /// Coefficients of the cubic inverse for Gloss2014 values from 10.65 to 59.7. They go into
        /// CalculatedYtoGloss2014Term1/Term2 and CalculatedYtoGloss2014, which add gamma to a sum
        /// of two signed cube roots.
        /// </summary>
        private static readonly double GLOSS2014_1065_5970_alpha = 0.095602294455066923257799970121957;
        private static readonly double GLOSS2014_1065_5970_beta = -1.7147572815533980582524271844659;
        private static readonly double GLOSS2014_1065_5970_gamma = 1.5844486934353092506590473014984;
        private static readonly double GLOSS2014_1065_5970_eta = 0.31541554959785522897201862433631;
        /// <summary>
        /// These derived fields are products of the alpha and beta fields above them. Static
        /// initialisation runs in declaration order, so alpha and beta must stay first.
        /// </summary>
        private static readonly double GLOSS2014_1065_5970_alphaalpha = GLOSS2014_1065_5970_alpha * GLOSS2014_1065_5970_alpha;
        private static readonly double GLOSS2014_1065_5970_alphabeta2 = 2 * GLOSS2014_1065_5970_alpha * GLOSS2014_1065_5970_beta;
        private static readonly double GLOSS2014_1065_5970_betabeta = GLOSS2014_1065_5970_beta * GLOSS2014_1065_5970_beta;
        /// <summary>
        /// Same roles as the 10.65–59.7 set, here for Gloss2014 values from 59.7 to 100. The
        /// derived squares again depend on text order.
        /// </summary>
        private static readonly double GLOSS2014_5970_10000_alpha = 0.0072285672979615434418368070302676;
        private static readonly double GLOSS2014_5970_10000_beta = -0.65696698377168441509897365328949;
        private static readonly double GLOSS2014_5970_10000_gamma = 3.9704110645270107800800205676095;
        private static readonly double GLOSS2014_5970_10000_eta = 3.6572230154555246255512864881079e-5;
        private static readonly double GLOSS2014_5970_10000_alphaalpha = GLOSS2014_5970_10000_alpha * GLOSS2014_5970_10000_alpha;
        private static readonly double GLOSS2014_5970_10000_alphabeta2 = 2 * GLOSS2014_5970_10000_alpha * GLOSS2014_5970_10000_beta;
        private static readonly double GLOSS2014_5970_10000_betabeta = GLOSS2014_5970_10000_beta * GLOSS2014_5970_10000_beta;
        /// <summary>
        /// GetdYFromGloss2014 returns these two dY values for inputs at or below 0 and above 100.
        /// The inverse therefore never leaves the range GetGloss2014 maps onto 0..100.
        /// </summary>
        private static readonly double GLOSS2014_0_dY  = -0.3; // Gloss2014(-0.3) = 0
        private static readonly double GLOSS2014_100_dY =  4.415; // Gloss2014(4.415) = 100

        /// <summary>
        /// Adds every step-th element starting at index 0. For R457WeighingFactors, step 1 gives
        /// 468.5 (all twelve factors) and step 2 gives 235.5 (indices 0, 2, 4, 6, 8, 10).
        /// GetWhitenessR457 divides by these sums to normalise.
        /// </summary>
        private static double SumR57Weights(double[] array, int step)
        {
            double res = 0;
            for (int i = 0; i < array.Length; i += step)
            {
                res += array[i];
            }
            return res;
        }

        #endregion

        #region Saunderson Variables
        /// <summary>
        /// Saunderson surface-correction constants. Alpha scales the K1 term; K1 and K2 appear in
        /// the forward and inverse corrections. Only SetSaunderson changes them.
        /// </summary>
        private double _saundersonAlpha = 1.0;
        private double _saundersonK1 = 0.04;
        private double _saundersonK2 = 0.49;
        /// <summary>
        /// Cached alpha·K1 and (1−K1)(1−K2), read by every Saunderson step. Each constructor and
        /// SetSaunderson recompute them whenever alpha, K1 or K2 change. With the defaults they are
        /// 0.04 and 0.96 × 0.51 = 0.4896.
        /// </summary>
        private double _alphaK1;
        private double _OneMinK1_OneMinK2;
        #endregion

        #region dE Variables
        /// <summary>
        /// CMC lightness and chroma weights, set by Setlc. Calculate_dEcmc divides the lightness
        /// difference by _l·S_L and the chroma difference by _c·S_C.
        /// </summary>
        private double _l = 1.0;
        private double _c = 1.0;

        /// <summary>
        /// CIEDE2000 parametric factors kL, kC and kH, set by SetdE00Klch. GetdE2000 divides the
        /// lightness, chroma and hue terms by them.
        /// </summary>
        private double _Kl = 1.0;
        private double _Kc = 1.0;
        private double _Kh = 1.0;
        #endregion

        #region Reflection Variables

        /// <summary>
        /// White point. It is the divisor in Lab and Luv and supplies xn, yn for CIE whiteness. It
        /// is filled by each weight-table load through ref arguments, or set directly with
        /// SetWhitePoint.
        /// </summary>
        private double _X0;
        private double _Y0;
        private double _Z0;

        /// <summary>
        /// Default wavelength geometry. It is consistent because (700 − 400)/20 + 1 = 16. Field
        /// initialisers run before constructor bodies, so SetObservationConfig in the constructors
        /// already sees these values.
        /// </summary>
        private int _reflectionCount = 16;
        private int _firstWavelength = 400;
        private int _lastWavelength = 700;
        private int _wavelengthInterval = 20;

        /// <summary>
        /// One weight per wavelength, _reflectionCount long after a table load.
        /// GetXYZFromReflections sums weight × reflectance for X, Y and Z separately.
        /// </summary>
        private double[] _XWeights;
        private double[] _YWeights;
        private double[] _ZWeights;

        #endregion

        #region Illumination Variables
        /// <summary>
        /// Illuminant and observer whose tables are loaded. The enum values are kept for the helper
        /// calculators, and their ToString names go to WeightTableProvider.
        /// </summary>
        private Illuminants _illumination = Illuminants.D65;
        private Observers _observer = Observers.CIE10degree;

        #endregion

        #region Helper Variables
        /// <summary>
        /// Selects the weight-table source. Each load first copies it into the static
        /// WeightTableProvider.WeightTableType, so that shared setting always matches the instance
        /// doing the load.
        /// </summary>
        private WeightTableTypes _weighttableType = WeightTableTypes.Internal;
        private string _userWeightsFile = String.Empty;
        /// <summary>
        /// String forms of the illuminant and observer, used as lookup keys for
        /// WeightTableProvider.GetWeightTables.
        /// </summary>
        private string _illuminationName = Illuminants.D65.ToString();
        private string _observerName = Observers.CIE10degree.ToString();
        #endregion

        #region Color Variables

        /// <summary>
        /// Forward XYZ-to-RGB matrix for the User choice. It starts with the same values as
        /// _RGBMatrixEasyRGB_2. SetRGBMatrix copies new values into this array rather than
        /// replacing it.
        /// </summary>
        private double[,] _RGBMatrixUser = new double[,] {  { 3.241, -1.5374, -0.4986 },
                                                                { -0.9692, 1.876, 0.0416 },
                                                                { 0.0556, -0.204, 1.057 } };

        /// <summary>
        /// Built-in forward matrices, one per non-user RGBCalculationMatrices entry. Rows give r, g
        /// and b as linear combinations of divided X, Y and Z.
        /// </summary>
        private static readonly double[,] _RGBMatrixTCC = new double[,] {  { 3.2406, -1.5372, -0.4986 },
                                                                           { -0.968, 1.8758, 0.0416 },
                                                                           { 0.0557, -0.204, 1.057 } };

        private static readonly double[,] _RGBMatrixEasyRGB_1 = new double[,] { { 3.2406, -1.5372, -0.4986 },
                                                                                { -0.968, 1.8758, 0.0416 },
                                                                                { 0.0557, -0.204, 1.057 } };

        private static readonly double[,] _RGBMatrixEasyRGB_2 = new double[,] {   { 3.241, -1.5374, -0.4986 },
                                                                                 { -0.9692, 1.876, 0.0416 },
                                                                                 { 0.0556, -0.204, 1.057 } };

        private static readonly double[,] _RGBMatrixTU_Delft = new double[,] { { 1.9107, -0.5326, -0.2883 },
                                                                               { -0.9843, 1.9984, -0.0283 },
                                                                               { 0.0583, -0.1185, 0.8986 } };

        private static readonly double[,] _RGBMatrixP_Bourke = new double[,] { { 2.739, -1.145, -0.424 },
                                                                              { -1.119, 2.029, 0.033 },
                                                                              { 0.138, -0.333, 1.105 } };

        private static readonly double[,] _RGBMatrixVishnevsky = new double[,] { { 3.240479, -1.53715, -0.498535 },
                                                                                 { -0.969256, 1.875992, 0.041556 },
                                                                                 { 0.055648, -0.204043, 1.057311 } };

        /// <summary>
        /// Indexed directly by the numeric value of RGBCalculationMatrices. The enum order must
        /// therefore match this array order, and the same index is used in _RGBDivider and
        /// _invRGBMatrix.
        /// </summary>
        internal static readonly double[][,] _RGBMatrix = new double[][,] { _RGBMatrixTCC,
                                                                           _RGBMatrixEasyRGB_1,
                                                                           _RGBMatrixEasyRGB_2,
                                                                           _RGBMatrixTU_Delft,
                                                                           _RGBMatrixP_Bourke,
                                                                           _RGBMatrixVishnevsky };

        /// <summary>
        /// Linear-segment thresholds for the gamma step in GetRGBFromXYZ. They are indexed by
        /// matrix index only inside the branch for indices below TU_Delft, so this array needs an
        /// entry for each such index.
        /// </summary>
        internal static readonly double[] _RGBEasyLow = new double[] { 0.0031308, 0.0031308, 0.00304 };
        /// <summary>
        /// Per-matrix scale. XYZ is divided by it before the forward matrix, and linear RGB is
        /// multiplied by it before the inverse matrix. Example: Y = 100 with divider 100 becomes
        /// 1.0, while with the first entry (80) it becomes 1.25.
        /// </summary>
        internal static readonly double[] _RGBDivider = new double[] { 80, 100.0, 100.0, 100.0, 100.0, 100.0 };

        /// <summary>
        /// Inverse (RGB-to-XYZ) matrix for the User choice. It starts equal to
        /// _invRGBMatrixEasyRGB_2 and is changed only by the three-argument SetRGBMatrix.
        /// </summary>
        private double[,] _invRGBMatrixUser = new double[,] {  { 0.412380884, 0.357572836, 0.180452298 },
                                                                   { 0.212619863, 0.715138788, 0.072149943 },
                                                                   { 0.019343496, 0.119212169, 0.950506566 } };

        private static readonly double[,] _invRGBMatrixTCC = new double[,] { { 0.412262224, 0.357464129, 0.180400603 },
                                                                             { 0.2123195, 0.7149317, 0.072016409 },
                                                                             { 0.019252765, 0.119144101, 0.950466446 } };

        private static readonly double[,] _invRGBMatrixEasyRGB_1 = new double[,] {   { 0.412262224, 0.357464129, 0.180400603 },
                                                                                    { 0.2123195, 0.7149317, 0.072016409 },
                                                                                    { 0.019252765, 0.119144101, 0.950466446 } };

        private static readonly double[,] _invRGBMatrixEasyRGB_2 = new double[,] {  { 0.412380884, 0.357572836, 0.180452298 },
                                                                                   { 0.212619863, 0.715138788, 0.072149943 },
                                                                                   { 0.019343496, 0.119212169, 0.950506566 } };

        private static readonly double[,] _invRGBMatrixTU_Delft = new double[,] {   { 0.606667596, 0.173550603, 0.200104329 },
                                                                                   { 0.298811143, 0.586818053, 0.114349214 },
                                                                                   { 4.49583e-05, 0.066125016, 1.114939127 } };

        private static readonly double[,] _invRGBMatrixP_Bourke = new double[,] {   { 0.478271352, 0.298552512, 0.174601647 },
                                                                                   { 0.263448392, 0.654902809, 0.081529706 },
                                                                                   { 0.019662324, 0.16007456, 0.907741507 } };

        private static readonly double[,] _invRGBMatrixVishnevsky = new double[,] {   { 0.41245322, 0.357579581, 0.18042259 },
                                                                                     { 0.212671121, 0.715159205, 0.072168777 },
                                                                                     { 0.019333816, 0.11919354, 0.950226922 } };

        /// <summary>
        /// Inverse matrices in the same order as _RGBMatrix, so one index selects a matching
        /// forward and inverse pair.
        /// </summary>
        internal static readonly double[][,] _invRGBMatrix = new double[][,] { _invRGBMatrixTCC,
                                                                              _invRGBMatrixEasyRGB_1,
                                                                              _invRGBMatrixEasyRGB_2,
                                                                              _invRGBMatrixTU_Delft,
                                                                              _invRGBMatrixP_Bourke,
                                                                              _invRGBMatrixVishnevsky
        };
        /// <summary>
        /// Divider used when the User matrix is selected; SetRGBMatrix replaces it.
        /// </summary>
        private double _RGBDividerUser = 100.0;
        /// <summary>
        /// Current RGB matrix index, default 2, which selects the third entry of each matrix array.
        /// GetXYZFromRGB always uses this field, while GetRGBFromXYZ can be given another matrix.
        /// </summary>
        private int _RGBIndex = 2;
        #endregion

        #region Helper color variables
        /// <summary>
        /// Stored standard-sample LCh values for D65, A and TL84 with the 10° observer. They start
        /// as zeros and are updated in place by the SetSampleLCh methods.
        /// </summary>
        private double[] _sampleLChD6510 = new double[3];
        private double[] _sampleLChA10 = new double[3];
        private double[] _sampleLChTL8410 = new double[3];
        /// <summary>
        /// Lab forms of the stored samples. GetMIcmc and GetDHUED65 read them, and each
        /// SetSampleLCh call replaces them with a new array.
        /// </summary>
        private double[] _sampleLabD6510 = new double[3];
        private double[] _sampleLabA10 = new double[3];
        private double[] _sampleLabTL8410 = new double[3];
        /// <summary>
        /// Scratch buffers. _tempXYZ is overwritten by GetLabFromXYZ, GetLuvFromXYZ and
        /// GetRGBFromXYZ; _tempLCh is overwritten by the illuminant-based GetdEcmc.
        /// </summary>
        private double[] _tempXYZ = new double[3];
        private double[] _tempLCh = new double[3];
        #endregion

        #region Helper calculation objects
        /// <summary>
        /// Helper calculators. Each stays null until its Init method runs, and the Get methods that
        /// use them need that Init first.
        /// </summary>
        private RobustnessCalculator _rc;
        private HidingCalculator _hc;
        private ColorInconstancyCalculator _cic;
        private ColorStrengthCalculator _csc;
        #endregion

        #region Constructors

        /// <summary>
        /// Computes the cached Saunderson products before loading tables, then loads D65 and 10°
        /// weights for the default 400–700/20 geometry.
        /// </summary>
        public Calculator()
        {
            _alphaK1 = _saundersonAlpha * _saundersonK1;
            _OneMinK1_OneMinK2 = ((1.0 - _saundersonK1) * (1.0 - _saundersonK2));
            SetObservationConfig(Illuminants.D65, Observers.CIE10degree);
        }

        /// <summary>
        /// The weight-table type must be assigned before SetObservationConfig, because that call
        /// copies it into WeightTableProvider before loading.
        /// </summary>
        public Calculator(WeightTableTypes weighttableType)
        {
            _weighttableType = weighttableType;
            _alphaK1 = _saundersonAlpha * _saundersonK1;
            _OneMinK1_OneMinK2 = ((1.0 - _saundersonK1) * (1.0 - _saundersonK2));
            SetObservationConfig(Illuminants.D65, Observers.CIE10degree);
        }

        /// <summary>
        /// Same start-up as the default constructor, but loads tables for the given illuminant and
        /// observer with the default geometry.
        /// </summary>
        public Calculator(Illuminants illumination, Observers observer)
        {
            _alphaK1 = _saundersonAlpha * _saundersonK1;
            _OneMinK1_OneMinK2 = ((1.0 - _saundersonK1) * (1.0 - _saundersonK2));
            SetObservationConfig(illumination, observer);
        }

        /// <summary>
        /// Sets the table source first, for the same ordering reason as the single-argument
        /// constructor, then loads the given illuminant and observer.
        /// </summary>
        public Calculator(WeightTableTypes weighttableType, Illuminants illumination, Observers observer)
        {
            _weighttableType = weighttableType;
            _alphaK1 = _saundersonAlpha * _saundersonK1;
            _OneMinK1_OneMinK2 = ((1.0 - _saundersonK1) * (1.0 - _saundersonK2));
            SetObservationConfig(illumination, observer);
        }

        #endregion

        #region Getters
        public double SaundersonAlpha { get { return _saundersonAlpha; } }

        public double SaundersonK1 { get { return _saundersonK1; } }

        public double SaundersonK2 { get { return _saundersonK2; } }

        public double l { get { return _l; } }

        public double c { get { return _c; } }

        public double K_c { get { return _Kc; } }

        public double K_l { get { return _Kl; } }

        public double K_h { get { return _Kh; } }

        public int ReflectionCount { get { return _reflectionCount; } }

        public int FirstWavelength { get { return _firstWavelength; } }

        public int LastWavelength { get { return _lastWavelength; } }

        public int WavelengthInterval { get { return _wavelengthInterval; } }

        public Illuminants Illumination { get { return _illumination; } }

        public Observers Observer { get { return _observer; } }

        /// <summary>
        /// The setter stores the enum's numeric value without a range check. A value with no entry
        /// in the built-in arrays (other than User) surfaces as IndexOutOfRangeException when a
        /// conversion indexes _RGBMatrix or _RGBDivider.
        /// </summary>
        public RGBCalculationMatrices RGBCalculationMatrix { get { return (RGBCalculationMatrices)_RGBIndex; } set { _RGBIndex = Convert.ToInt32(value); } }

        /// <summary>
        /// These return the internal arrays themselves. SetSampleLCh copies into the same arrays,
        /// so a reference taken earlier shows later updates.
        /// </summary>
        public double[] SampleLChA10 { get { return _sampleLChA10; } }
        public double[] SampleLChD6510 { get { return _sampleLChD6510; } }
        public double[] SampleLChTL8410 { get { return _sampleLChTL8410; } }

        public WeightTableTypes WeightTableType { get { return _weighttableType; } }

        /// <summary>
        /// Builds a new three-element array on each call from the current white point.
        /// </summary>
        public double[] XYZ0 { get { return new double[3] { _X0, _Y0, _Z0 }; } }

        /// <summary>
        /// Only GetColorStrength and GetHidingReflections write this. Each resets it to NoError
        /// first and sets an error value when the helper reports a failure.
        /// </summary>
        public LastErrorTypes LastErrorType { get; private set; }

        #endregion

        /// <summary>
        /// Hands out references to the internal weight arrays, not copies. The ref parameters are
        /// overwritten, and the caller's original arrays are left untouched.
        /// </summary>
        public void GetWeights(ref double[] XWeights, ref double[] YWeights, ref double[] ZWeights)
        {
            XWeights = _XWeights;
            YWeights = _YWeights;
            ZWeights = _ZWeights;
        }

        public void GetGeometry(ref int ReflectionCount, ref int FirstWavelength, ref int WavelengthInterval, ref int LastWavelength)
        {
            ReflectionCount = _reflectionCount;
            FirstWavelength = _firstWavelength;
            WavelengthInterval = _wavelengthInterval;
            LastWavelength = _lastWavelength;
        }

        /// <summary>
        /// Called at the start of the methods that report through LastErrorType, so a value from an
        /// earlier call does not carry over.
        /// </summary>
        private void ResetLastErrorType()
        {
            LastErrorType = LastErrorTypes.NoError;
        }

        /// <summary>
        /// Updates the constants and the cached products together, so the forward and inverse
        /// Saunderson formulas stay consistent. Helper calculators built earlier received the old
        /// values and need a new Init call.
        /// </summary>
        public void SetSaunderson(double alpha, double K1, double K2)
        {
            _saundersonAlpha = alpha;
            _saundersonK1 = K1;
            _saundersonK2 = K2;
            _alphaK1 = alpha * K1;
            _OneMinK1_OneMinK2 = ((1.0 - K1) * (1.0 - K2));
        }

        /// <summary>
        /// Changes the CMC lightness and chroma weights for all later CMC calls. The hue weight in
        /// CMC comes from the l argument of GetdEcmc instead.
        /// </summary>
        public void Setlc(double l, double c)
        {
            _l = l;
            _c = c;
        }

        /// <summary>
        /// Sets kL, kC and kH for all later CIEDE2000 calls, including GetdE2000FromLab and
        /// GetdE2000FromLCh.
        /// </summary>
        public void SetdE00Klch(double Kl, double Kc, double Kh)
        {
            _Kl = Kl;
            _Kc = Kc;
            _Kh = Kh;
        }

        /// <summary>
        /// Derives the wavelength count and rejects geometries whose span is not a whole number of
        /// intervals. Example: 400, 10, 700 gives 31 values, while 400, 20, 710 gives 16.5 and
        /// throws before any field changes.
        /// </summary>
        public void SetReflectionGeometry(int firstWavelength, int wavelengthInterval, int lastWavelength)
        {
            double reflectionCount = (double)(lastWavelength - firstWavelength) / wavelengthInterval + 1;
            if (reflectionCount != Math.Round(reflectionCount))
            {
                throw new ArgumentException("Arguments are not consistent.");
            }
            _reflectionCount = (int)reflectionCount;
            _firstWavelength = firstWavelength;
            _lastWavelength = lastWavelength;
            _wavelengthInterval = wavelengthInterval;
            
            WeightTableProvider.WeightTableType = _weighttableType;
            // Reloads weights and white point for the new geometry. The fields are passed by ref
            // so the provider can fill them, and this replaces any weights or white point set by
            // hand.
            WeightTableProvider.GetWeightTables(_illuminationName, _observerName, _firstWavelength, _wavelengthInterval, _reflectionCount, ref _XWeights, ref _YWeights, ref _ZWeights, ref _X0, ref _Y0, ref _Z0);
        }


        /// <summary>
        /// Switches illuminant and observer but keeps the current geometry. Weights and white point
        /// are reloaded through the ref arguments.
        /// </summary>
        public void SetObservationConfig(Illuminants illumination, Observers observer)
        {
            _illumination = illumination;
            _illuminationName = illumination.ToString();
            _observer = observer;
            _observerName = observer.ToString();
            WeightTableProvider.WeightTableType = _weighttableType;
            WeightTableProvider.GetWeightTables(_illuminationName, _observerName, _firstWavelength, _wavelengthInterval, _reflectionCount, ref _XWeights, ref _YWeights, ref _ZWeights, ref _X0, ref _Y0, ref _Z0);
        }

        /// <summary>
        /// Combines the illuminant and observer change with the geometry change, so tables load
        /// once for the final combination.
        /// </summary>
        public void SetObservationConfigReflectionGeometry(Illuminants illumination, Observers observer,
            int firstWavelength, int wavelengthInterval, int lastWavelength)
        {
            _illumination = illumination;
            _illuminationName = illumination.ToString();
            _observer = observer;
            _observerName = observer.ToString();
            // Same whole-number check as SetReflectionGeometry. Example: 400 to 700 in steps of 20
            // gives 16.
            double reflectionCount = (double)(lastWavelength - firstWavelength) / wavelengthInterval + 1;
            if (reflectionCount != Math.Round(reflectionCount))
            {
                throw new ArgumentException("Arguments are not consistent.");
            }
            _reflectionCount = (int)reflectionCount;
            _firstWavelength = firstWavelength;
            _lastWavelength = lastWavelength;
            _wavelengthInterval = wavelengthInterval;

            WeightTableProvider.WeightTableType = _weighttableType;
            WeightTableProvider.GetWeightTables(_illuminationName, _observerName, _firstWavelength, _wavelengthInterval, _reflectionCount, ref _XWeights, ref _YWeights, ref _ZWeights, ref _X0, ref _Y0, ref _Z0);
        }

        /// <summary>
        /// All three arrays must match the current wavelength count. They are stored by reference,
        /// so later changes by the caller show through, and the next table load replaces them.
        /// </summary>
        public void SetWeights(double[] XWeights, double[] YWeights, double[] ZWeights)
        {
            if (!(XWeights.Length == _reflectionCount && YWeights.Length == _reflectionCount) ||
                !(ZWeights.Length == _reflectionCount))
            {
                throw new ArgumentException("Arguments inconsistent with number of wavelengths");
            }

            _XWeights = XWeights;
            _YWeights = YWeights;
            _ZWeights = ZWeights;
        }

        /// <summary>
        /// Overrides the white point used by Lab, Luv and whiteness. The next SetObservationConfig,
        /// SetReflectionGeometry or SetObservationConfigReflectionGeometry passes the white point
        /// to the provider again.
        /// </summary>
        public void SetWhitePoint(double[] XYZ)
        {
            if (XYZ.Length != 3)
            {
                throw new ArgumentException("White point array must have length of 3.");
            }

            _X0 = XYZ[0];
            _Y0 = XYZ[1];
            _Z0 = XYZ[2];
        }

        /// <summary>
        /// Replaces only the forward User matrix and the divider; the inverse keeps its previous
        /// values. The check accepts any rank-2 array with nine elements, and Array.Copy fills the
        /// 3×3 target in row-major order.
        /// </summary>
        public void SetRGBMatrix(double[,] RGBMatrix, double divider)
        {
            if ((RGBMatrix.Rank != 2) ||
                (RGBMatrix.Length != 9))
            {
                throw new ArgumentException("Argument array must be of size 3 x 3");
            }
            Array.Copy(RGBMatrix, _RGBMatrixUser, RGBMatrix.GetLength(0) * RGBMatrix.GetLength(1));

            _RGBDividerUser = divider;
        }

        /// <summary>
        /// Replaces both the User forward and inverse matrices and the divider. These take effect
        /// only while RGBCalculationMatrix is User.
        /// </summary>
        public void SetRGBMatrix(double[,] RGBMatrix, double[,] invRGBMatrix, double divider)
        {
            if ((RGBMatrix.Rank != 2) || (RGBMatrix.Length != 9) || (invRGBMatrix.Rank != 2) ||
                (invRGBMatrix.Length != 9))
            {
                throw new ArgumentException("Argument arrays must be of size 3 x 3");
            }

            Array.Copy(RGBMatrix, _RGBMatrixUser, RGBMatrix.GetLength(0) * RGBMatrix.GetLength(1));
            Array.Copy(invRGBMatrix, _invRGBMatrixUser, invRGBMatrix.GetLength(0) * invRGBMatrix.GetLength(1));
            _RGBDividerUser = divider;
        }

        /// <summary>
        /// Recomputes only when at least one component differs from the stored value. It then
        /// copies the values in, caches S_L, S_C and S_h for the illuminant-based GetdEcmc, and
        /// refreshes the Lab form used by GetMIcmc.
        /// </summary>
        public void SetSampleLChA10(double[] sampleLChA10)
        {
            if ((sampleLChA10[0] != _sampleLChA10[0]) || (sampleLChA10[1] != _sampleLChA10[1]) ||
                (sampleLChA10[2] != _sampleLChA10[2]))
            {
                _sampleLChA10[0] = sampleLChA10[0];
                _sampleLChA10[1] = sampleLChA10[1];
                _sampleLChA10[2] = sampleLChA10[2];
                Calculate_SL_SC_Sh(sampleLChA10, ref _S_L_A10, ref _S_C_A10, ref _S_h_A10);
                _sampleLabA10 = _GetLabFromLCh(_sampleLChA10);
            }
        }

        /// <summary>
        /// Same change-detect-and-cache pattern for the D65 sample. GetDHUED65 also reads the
        /// cached Lab and LCh.
        /// </summary>
        public void SetSampleLChD6510(double[] sampleLChD6510)
        {
            if ((sampleLChD6510[0] != _sampleLChD6510[0]) || (sampleLChD6510[1] != _sampleLChD6510[1]) ||
                (sampleLChD6510[2] != _sampleLChD6510[2]))
            {
                _sampleLChD6510[0] = sampleLChD6510[0];
                _sampleLChD6510[1] = sampleLChD6510[1];
                _sampleLChD6510[2] = sampleLChD6510[2];
                Calculate_SL_SC_Sh(sampleLChD6510, ref _S_L_D6510, ref _S_C_D6510, ref _S_h_D6510);
                _sampleLabD6510 = _GetLabFromLCh(_sampleLChD6510);
            }
        }

        /// <summary>
        /// Same pattern for the TL84 sample. The cached weights go into _S_L_TL8410 and its
        /// siblings.
        /// </summary>
        public void SetSampleLChTL8410(double[] sampleLChTL8410)
        {
            if ((sampleLChTL8410[0] != _sampleLChTL8410[0]) || (sampleLChTL8410[1] != _sampleLChTL8410[1]) ||
                (sampleLChTL8410[2] != _sampleLChTL8410[2]))
            {
                _sampleLChTL8410[0] = sampleLChTL8410[0];
                _sampleLChTL8410[1] = sampleLChTL8410[1];
                _sampleLChTL8410[2] = sampleLChTL8410[2];
                Calculate_SL_SC_Sh(sampleLChTL8410, ref _S_L_TL8410, ref _S_C_TL8410, ref _S_h_TL8410);
                _sampleLabTL8410 = _GetLabFromLCh(_sampleLChTL8410);
            }
        }

        #region Color Transformations

        //
        // Color conversions
        //

        public void GetLabFromLCh(double[] LCh, ref double[] Lab)
        {
            // Replaces the Lab reference with a new array instead of filling the caller's array,
            // unlike GetLabFromXYZ.
            Lab = _GetLabFromLCh(LCh);
        }

        /// <summary>
        /// CIE L*a*b* from XYZ against the current white point. The input is first copied into
        /// _tempXYZ, so passing the same array as XYZ and Lab still works. Example: Y/Y0 = 0.18
        /// gives a cube root of 0.5646 and L* = 116 × 0.5646 − 16 ≈ 49.5.
        /// </summary>
        public void GetLabFromXYZ(double[] XYZ, ref double[] Lab)
        {
            _tempXYZ[0] = XYZ[0] / _X0;
            _tempXYZ[1] = XYZ[1] / _Y0;
            _tempXYZ[2] = XYZ[2] / _Z0;

            // Each channel takes the cube root above the border and the linear formula below it,
            // so very dark values do not pass through the steep part of the cube root near zero.
            if (_tempXYZ[0] > LAB_FROM_XYZ_BORDER)
            {
                _tempXYZ[0] = Math.Pow(_tempXYZ[0], ONETHIRD);
            }
            else
            {
                _tempXYZ[0] = (LAB_FROM_XYZ_M * _tempXYZ[0] + 16.0) / 116.0;
            }
            if (_tempXYZ[1] > LAB_FROM_XYZ_BORDER)
            {
                _tempXYZ[1] = Math.Pow(_tempXYZ[1], ONETHIRD);
            }
            else
            {
                _tempXYZ[1] = (LAB_FROM_XYZ_M * _tempXYZ[1] + 16.0) / 116.0;
            }
            if (_tempXYZ[2] > LAB_FROM_XYZ_BORDER)
            {
                _tempXYZ[2] = Math.Pow(_tempXYZ[2], ONETHIRD);
            }
            else
            {
                _tempXYZ[2] = (LAB_FROM_XYZ_M * _tempXYZ[2] + 16.0) / 116.0;
            }

            // L* depends only on the transformed Y. a* compares X with Y and b* compares Y with Z,
            // so XYZ equal to the white point gives 100, 0, 0.
            Lab[0] = 116.0 * _tempXYZ[1] - 16.0;
            Lab[1] = 500.0 * (_tempXYZ[0] - _tempXYZ[1]);
            Lab[2] = 200.0 * (_tempXYZ[1] - _tempXYZ[2]);
        }

        /// <summary>
        /// CIE L*u*v* from XYZ. It uses the u′v′ chromaticity of the sample and of the white point,
        /// and the same lightness threshold as Lab. Example: XYZ equal to the white point gives L*
        /// = 100 and u* = v* = 0.
        /// </summary>
        public void GetLuvFromXYZ(double[] XYZ, ref double[] Luv)
        {
            _tempXYZ[0] = XYZ[0];
            _tempXYZ[1] = XYZ[1];
            _tempXYZ[2] = XYZ[2];

            // All-zero XYZ would divide by zero in u′ and v′, so it returns black as 0, 0, 0.
            if (_tempXYZ[0] != 0 || _tempXYZ[1] != 0 || _tempXYZ[2] != 0)
            {
                double uDash = 4 * _tempXYZ[0] / (_tempXYZ[0] + 15.0 * _tempXYZ[1] + 3 * _tempXYZ[2]);
                double vDash = 9 * _tempXYZ[1] / (_tempXYZ[0] + 15.0 * _tempXYZ[1] + 3 * _tempXYZ[2]);
                double u0Dash = 4 * _X0 / (_X0 + 15.0 * _Y0 + 3 * _Z0);
                double v0Dash = 9 * _Y0 / (_X0 + 15.0 * _Y0 + 3 * _Z0);
                // Y is normalised only after u′ and v′ are taken from the raw values; the
                // chromaticities need the unnormalised input.
                _tempXYZ[1] = _tempXYZ[1] / _Y0;

                if (_tempXYZ[1] > LAB_FROM_XYZ_BORDER)
                {
                    _tempXYZ[1] = Math.Pow(_tempXYZ[1], ONETHIRD);
                    Luv[0] = 116.0 * _tempXYZ[1] - 16.0;
                }
                else
                {
                    // Linear near-black branch, used directly as L* without the 116 and 16 terms.
                    Luv[0] = LAB_FROM_XYZ_M * _tempXYZ[1];
                }
                Luv[1] = 13.0 * Luv[0] * (uDash - u0Dash);
                Luv[2] = 13.0 * Luv[0] * (vDash - v0Dash);
            }
            else
            {
                Luv[0] = 0;
                Luv[1] = 0;
                Luv[2] = 0;
            }
        }

        /// <summary>
        /// Y passes through unchanged. x and y are the shares of X and Y in X+Y+Z, and a zero sum
        /// gives x = y = 0.
        /// </summary>
        public void GetxyYFromXYZ(double[] XYZ, ref double[] xyY)
        {
            xyY[2] = XYZ[1];
            if (XYZ[0] + XYZ[1] + XYZ[2] != 0)
            {
                xyY[0] = XYZ[0] / (XYZ[0] + XYZ[1] + XYZ[2]);
                xyY[1] = XYZ[1] / (XYZ[0] + XYZ[1] + XYZ[2]);
            }
            else
            {
                xyY[0] = 0;
                xyY[1] = 0;
            }
        }

        /// <summary>
        /// Inverse of GetLuvFromXYZ. Y comes from L* with a cubic above 8 and a linear term at or
        /// below it. Both branches meet at L* = 8, since (24/116)³ = (3/29)³ × 8.
        /// </summary>
        public void GetXYZFromLuv(double[] Luv, ref double[] XYZ)
        {
            if (Luv[0] > 8)
            {
                XYZ[1] = (Luv[0] + 16) / 116;
                XYZ[1] *= XYZ[1] * XYZ[1];
            }
            else
            {
                XYZ[1] = 3.0 / 29.0;
                XYZ[1] *= XYZ[1] * XYZ[1];
                XYZ[1] *= Luv[0];
            }
            XYZ[1] *= _Y0;

            // White-point chromaticities, needed to turn u*, v* back into the sample's u′, v′.
            double u0Dash = 4 * _X0 / (_X0 + 15.0 * _Y0 + 3 * _Z0);
            double v0Dash = 9 * _Y0 / (_X0 + 15.0 * _Y0 + 3 * _Z0);

            // L* of 0 or below cannot be divided out of u* and v*, so X and Z are set to 0, while
            // Y keeps the linear-branch value.
            if (Luv[0] > 0)
            {
                double uDash = Luv[1] / (13 * Luv[0]) + u0Dash;
                double vDash = Luv[2] / (13 * Luv[0]) + v0Dash;
                // The denominator simplifies to −4v′, so this is X = 9Y·u′/(4v′); Z then follows
                // from v′ = 9Y/(X+15Y+3Z) solved for Z.
                XYZ[0] = -(9 * XYZ[1] * uDash) / ((uDash - 4) * vDash - uDash * vDash);
                XYZ[2] = (9 * XYZ[1] - 15 * vDash * XYZ[1] - vDash * XYZ[0]) / (3 * vDash);
            }
            else
            {
                XYZ[0] = 0;
                XYZ[2] = 0;
            }
        }

        /// <summary>
        /// Y is taken from the third element. X and Z scale it by x/y and (1−x−y)/y.
        /// </summary>
        public void GetXYZFromxyY(double[] xyY, ref double[] XYZ)
        {
            XYZ[1] = xyY[2];

            // With y = 0 the scaling cannot be done, and all three outputs including Y are set to
            // 0.
            if (xyY[1] != 0)
            {
                XYZ[0] = xyY[0] * XYZ[1] / xyY[1];
                XYZ[2] = (1.0 - xyY[0] - xyY[1]) * xyY[2] / xyY[1];
            }
            else
            {
                XYZ[0] = 0;
                XYZ[1] = 0;
                XYZ[2] = 0;
            }
        }

        /// <summary>
        /// Inverse of GetHunterFromXYZ: Y = (L/10)², X = (a·√Y/17.5 + Y)/1.02 and Z = (Y −
        /// b·√Y/7)/0.847. The fixed coefficients do not depend on the configured white point.
        /// </summary>
        public void GetXYZFromHunter(double[] HunterLab, ref double[] XYZ)
        {
            XYZ[1] = HunterLab[0] / 10.0;
            XYZ[0] = HunterLab[1] / 17.5 * HunterLab[0] / 10.0;
            XYZ[2] = HunterLab[2] / 7.0 * HunterLab[0] / 10.0;

            // The a and b intermediates above already used L/10 as √Y, so Y is squared only here,
            // after they are formed.
            XYZ[1] *= XYZ[1];
            XYZ[0] = (XYZ[0] + XYZ[1]) / 1.02;
            XYZ[2] = -(XYZ[2] - XYZ[1]) / 0.847;
        }

        /// <summary>
        /// Hunter Lab with fixed coefficients: L = 10√Y and a and b divided by √Y. Example: Y = 25
        /// gives L = 50.
        /// </summary>
        public void GetHunterFromXYZ(double[] XYZ, ref double[] HunterLab)
        {
            // Y of 0 or below has no usable square root. L is 0, and a and b are set to −1 as
            // markers.
            if (XYZ[1] > 0)
            {
                HunterLab[0] = 10.0 * Math.Sqrt(XYZ[1]);
                HunterLab[1] = 17.5 * (1.02 * XYZ[0] - XYZ[1]) / Math.Sqrt(XYZ[1]);
                HunterLab[2] = 7.0 * (XYZ[1] - 0.847 * XYZ[2]) / Math.Sqrt(XYZ[1]);
            }
            else
            {
                HunterLab[0] = 0;
                HunterLab[1] = -1;
                HunterLab[2] = -1;
            }
        }

        /// <summary>
        /// Like GetLabFromLCh, this reassigns the ref to a new array instead of filling the
        /// caller's array.
        /// </summary>
        public void GetLChFromLab(double[] Lab, ref double[] LCh)
        {
            LCh = _GetLChFromLab(Lab);
        }

        /// <summary>
        /// Folds black into each ink as C(1−K)+K. Example: C = 0 with K = 0.2 gives 0.2.
        /// </summary>
        public void GetCMYFromCMYK(double[] CMYK, ref double[] CMY)
        {
            CMY[0] = CMYK[0] * (1.0 - CMYK[3]) + CMYK[3];
            CMY[1] = CMYK[1] * (1.0 - CMYK[3]) + CMYK[3];
            CMY[2] = CMYK[2] * (1.0 - CMYK[3]) + CMYK[3];
        }

        /// <summary>
        /// Converts 0–255 channels to CMY fractions. Example: 255 gives 0 and 0 gives 1.
        /// </summary>
        public void GetCMYFromRGB(byte[] RGB, ref double[] CMY)
        {
            CMY[0] = 1.0 - RGB[0] / 255.0;
            CMY[1] = 1.0 - RGB[1] / 255.0;
            CMY[2] = 1.0 - RGB[2] / 255.0;
        }

        public void GetCMYFromRGB(int[] RGB, ref double[] CMY)
        {
            CMY[0] = 1.0 - RGB[0] / 255.0;
            CMY[1] = 1.0 - RGB[1] / 255.0;
            CMY[2] = 1.0 - RGB[2] / 255.0;
        }

        /// <summary>
        /// Takes K as the smallest of C, M, Y and 1, then rescales the rest by 1−K. Example: (0.2,
        /// 0.5, 0.8) gives K = 0.2, C = 0, M = 0.375, Y = 0.75, and GetCMYFromCMYK maps it back.
        /// </summary>
        public void GetCMYKFromCMY(double[] CMY, ref double[] CMYK)
        {
            CMYK[0] = CMY[0];
            CMYK[1] = CMY[1];
            CMYK[2] = CMY[2];
            CMYK[3] = 1;
            if (CMYK[0] < CMYK[3])
            {
                CMYK[3] = CMYK[0];
            }
            if (CMYK[1] < CMYK[3])
            {
                CMYK[3] = CMYK[1];
            }
            if (CMYK[2] < CMYK[3])
            {
                CMYK[3] = CMYK[2];
            }
            // K = 1 would divide by zero, so pure black returns C = M = Y = 0 with K = 1.
            if (CMYK[3] < 1.0)
            {
                CMYK[0] = (CMYK[0] - CMYK[3]) / (1.0 - CMYK[3]);
                CMYK[1] = (CMYK[1] - CMYK[3]) / (1.0 - CMYK[3]);
                CMYK[2] = (CMYK[2] - CMYK[3]) / (1.0 - CMYK[3]);
            }
            else
            {
                CMYK[0] = 0;
                CMYK[1] = 0;
                CMYK[2] = 0;
            }
        }

        /// <summary>
        /// Inverse of GetLabFromXYZ. It first forms the f values from L*, a* and b*, then undoes
        /// the cube root or the linear branch per channel and scales by the white point. Example:
        /// L* = 50 gives f = 66/116 ≈ 0.569 and Y ≈ 0.184·Y0.
        /// </summary>
        public void GetXYZFromLab(double[] Lab, ref double[] XYZ)
        {
            XYZ[1] = (Lab[0] + 16.0) / 116.0;
            XYZ[0] = XYZ[1] + Lab[1] / 500.0;
            XYZ[2] = XYZ[1] - Lab[2] / 200.0;

            // The test is on f, against 6/29, where the cube and the linear branch meet.
            if (XYZ[0] > XYZ_FROM_LAB_BORDER)
            {
                XYZ[0] *= XYZ[0] * XYZ[0] * _X0;
            }
            else
            {
                XYZ[0] = (XYZ[0] - SIXTEENOVER116) * XYZ_FROM_LAB_M * _X0;
            }
            if (XYZ[1] > XYZ_FROM_LAB_BORDER)
            {
                XYZ[1] *= XYZ[1] * XYZ[1] * _Y0;
            }
            else
            {
                XYZ[1] = (XYZ[1] - SIXTEENOVER116) * XYZ_FROM_LAB_M * _Y0;
            }
            if (XYZ[2] > XYZ_FROM_LAB_BORDER)
            {
                XYZ[2] *= XYZ[2] * XYZ[2] * _Z0;
            }
            else
            {
                XYZ[2] = (XYZ[2] - SIXTEENOVER116) * XYZ_FROM_LAB_M * _Z0;
            }
        }

        /// <summary>
        /// Uses the matrix chosen through RGBCalculationMatrix.
        /// </summary>
        public void GetRGBFromXYZ(double[] XYZ, ref byte[] RGB)
        {
            GetRGBFromXYZ(XYZ, (RGBCalculationMatrices)_RGBIndex, ref RGB);
        }

        public void GetRGBFromXYZ(double[] XYZ, ref int[] RGB)
        {
            GetRGBFromXYZ(XYZ, (RGBCalculationMatrices)_RGBIndex, ref RGB);
        }

        /// <summary>
        /// Computes integer channels first, then clamps each to 0–255, so Convert.ToByte never sees
        /// an out-of-range value.
        /// </summary>
        public void GetRGBFromXYZ(double[] XYZ, RGBCalculationMatrices calcMatrix, ref byte[] RGB)
        {
            int[] RGBint = new int[3];
            GetRGBFromXYZ(XYZ, calcMatrix, ref RGBint);
            RGB[0] = Convert.ToByte(Math.Max(0, Math.Min(255, RGBint[0])));
            RGB[1] = Convert.ToByte(Math.Max(0, Math.Min(255, RGBint[1])));
            RGB[2] = Convert.ToByte(Math.Max(0, Math.Min(255, RGBint[2])));
        }

        /// <summary>
        /// Divides XYZ by the matrix's divider, applies the forward matrix, gamma-encodes for
        /// matrix indices below TU_Delft, and scales to 0–255. Results are not clamped here, so
        /// they can be negative or above 255.
        /// </summary>
        public void GetRGBFromXYZ(double[] XYZ, RGBCalculationMatrices calcMatrix, ref int[] RGB)
        {
            double[,] useRGBMatrix;
            double useRGBDivider;

            int calcMatrixIndex = (int)calcMatrix;

            // The User choice reads the per-instance matrix and divider. Every other value indexes
            // the static arrays by its numeric value.
            if (calcMatrixIndex == (int)RGBCalculationMatrices.User)
            {
                useRGBMatrix = _RGBMatrixUser;
                useRGBDivider = _RGBDividerUser;
            }
            else
            {
                useRGBMatrix = _RGBMatrix[calcMatrixIndex];
                useRGBDivider = _RGBDivider[calcMatrixIndex];
            }

            _tempXYZ[0] = XYZ[0] / useRGBDivider;
            _tempXYZ[1] = XYZ[1] / useRGBDivider;
            _tempXYZ[2] = XYZ[2] / useRGBDivider;

            double r = _tempXYZ[0] * useRGBMatrix[0, 0] + _tempXYZ[1] * useRGBMatrix[0, 1] + _tempXYZ[2] * useRGBMatrix[0, 2];
            double g = _tempXYZ[0] * useRGBMatrix[1, 0] + _tempXYZ[1] * useRGBMatrix[1, 1] + _tempXYZ[2] * useRGBMatrix[1, 2];
            double b = _tempXYZ[0] * useRGBMatrix[2, 0] + _tempXYZ[1] * useRGBMatrix[2, 1] + _tempXYZ[2] * useRGBMatrix[2, 2];

            // Only matrix indices below TU_Delft get the piecewise gamma: 1.055·v^(5/12) − 0.055
            // above the threshold and 12.92·v below it. Higher indices use linear values directly.
            if (calcMatrixIndex < (int)RGBCalculationMatrices.TU_Delft)
            {
                if (r > _RGBEasyLow[calcMatrixIndex])
                {
                    r = 1.055 * Math.Pow(r, 5.0 / 12.0) - 0.055;
                }
                else
                {
                    r = 12.92 * r;
                }
                if (g > _RGBEasyLow[calcMatrixIndex])
                {
                    g = 1.055 * Math.Pow(g, 5.0 / 12.0) - 0.055;
                }
                else
                {
                    g = 12.92 * g;
                }
                if (b > _RGBEasyLow[calcMatrixIndex])
                {
                    b = 1.055 * Math.Pow(b, 5.0 / 12.0) - 0.055;
                }
                else
                {
                    b = 12.92 * b;
                }
            }

            // Adds 0.5 and truncates to round to the nearest integer for non-negative values.
            // Example: 0.5 × 255 + 0.5 = 128.
            RGB[0] = (int)(r * 255.0 + 0.5);
            RGB[1] = (int)(g * 255.0 + 0.5);
            RGB[2] = (int)(b * 255.0 + 0.5);
        }

        /// <summary>
        /// Widens bytes to int and uses the int overload, so both share one implementation.
        /// </summary>
        public void GetXYZFromRGB(byte[] RGB, ref double[] XYZ)
        {
            int[] tmpRGB = new int[3];
            tmpRGB[0] = RGB[0];
            tmpRGB[1] = RGB[1];
            tmpRGB[2] = RGB[2];
            GetXYZFromRGB(tmpRGB, ref XYZ);
        }

        /// <summary>
        /// Inverse of GetRGBFromXYZ for the current _RGBIndex only. It linearises with threshold
        /// 0.04045 for indices below TU_Delft, multiplies by the divider and applies the inverse
        /// matrix.
        /// </summary>
        public void GetXYZFromRGB(int[] RGB, ref double[] XYZ)
        {
            double r = RGB[0] / 255.0;
            double g = RGB[1] / 255.0;
            double b = RGB[2] / 255.0;

            if (_RGBIndex < (int)RGBCalculationMatrices.TU_Delft)
            {
                if (r > 0.04045)
                {
                    r = Math.Pow((r + 0.055) / 1.055, 2.4);
                }
                else
                {
                    r = r / 12.92;
                }
                if (g > 0.04045)
                {
                    g = Math.Pow((g + 0.055) / 1.055, 2.4);
                }
                else
                {
                    g = g / 12.92;
                }
                if (b > 0.04045)
                {
                    b = Math.Pow((b + 0.055) / 1.055, 2.4);
                }
                else
                {
                    b = b / 12.92;
                }
            }

            double[,] useRGBMatrix;
            double useRGBDivider;

            if (_RGBIndex == (int)RGBCalculationMatrices.User)
            {
                useRGBMatrix = _invRGBMatrixUser;
                useRGBDivider = _RGBDividerUser;
            }
            else
            {
                useRGBMatrix = _invRGBMatrix[_RGBIndex];
                useRGBDivider = _RGBDivider[_RGBIndex];
            }

            // The divider restores the XYZ scale removed in the forward direction. Example: linear
            // white 1.0 with divider 100 multiplies the inverse matrix rows toward Y ≈ 100.
            r *= useRGBDivider;
            g *= useRGBDivider;
            b *= useRGBDivider;

            XYZ[0] = r * useRGBMatrix[0, 0] + g * useRGBMatrix[0, 1] + b * useRGBMatrix[0, 2];
            XYZ[1] = r * useRGBMatrix[1, 0] + g * useRGBMatrix[1, 1] + b * useRGBMatrix[1, 2];
            XYZ[2] = r * useRGBMatrix[2, 0] + g * useRGBMatrix[2, 1] + b * useRGBMatrix[2, 2];
        }

        /// <summary>
        /// The int results are not clamped, so CMY values outside 0–1 give channels outside 0–255,
        /// and Convert.ToByte then throws OverflowException.
        /// </summary>
        public void GetRGBFromCMY(double[] CMY, ref byte[] RGB)
        {
            int[] RGBint = new int[3];
            GetRGBFromCMY(CMY, ref RGBint);
            RGB[0] = Convert.ToByte(RGBint[0]);
            RGB[1] = Convert.ToByte(RGBint[1]);
            RGB[2] = Convert.ToByte(RGBint[2]);
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to the even neighbour. Example: CMY 0.5 gives 127.5, which
        /// becomes 128.
        /// </summary>
        public void GetRGBFromCMY(double[] CMY, ref int[] RGB)
        {
            RGB[0] = Convert.ToInt32((1.0 - CMY[0]) * 255.0);
            RGB[1] = Convert.ToInt32((1.0 - CMY[1]) * 255.0);
            RGB[2] = Convert.ToInt32((1.0 - CMY[2]) * 255.0);
        }

        /// <summary>
        /// Always uses the EASYRGB_2 matrix, whatever RGBCalculationMatrix is set to. The Lab is
        /// interpreted against the current white point.
        /// </summary>
        public void GetRGBFromLAB(double[] dblLAB, ref byte[] RGB)
        {
            double[] XYZ = new double[3];
            GetXYZFromLab(dblLAB, ref XYZ);
            GetRGBFromXYZ(XYZ, RGBCalculationMatrices.EASYRGB_2, ref RGB);
        }

        /// <summary>
        /// Weighted sum over the first _reflectionCount entries. The reflectance array needs at
        /// least that many values, and any extra entries are ignored.
        /// </summary>
        public void GetXYZFromReflections(double[] reflections, ref double[] XYZ)
        {
            XYZ[0] = 0;
            XYZ[1] = 0;
            XYZ[2] = 0;

            for (int i = 0; i < _reflectionCount; i++)
            {
                XYZ[0] += _XWeights[i] * reflections[i];
                XYZ[1] += _YWeights[i] * reflections[i];
                XYZ[2] += _ZWeights[i] * reflections[i];
            }
        }

        #endregion

        #region Theoretical Reflections

        /// <summary>
        /// Mixes colorant K and S by volume at each wavelength. It then applies the Kubelka-Munk
        /// infinite-thickness reflectance R∞ = 1 + K/S − √((K/S)² + 2K/S), the forward Saunderson
        /// correction and the per-wavelength dRCorrections.
        /// </summary>
        public void GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, ref double[] reflections)
        {
            double reflectance = 0;

            // K is [colorant, wavelength], so the total element count divided by the colorant
            // count gives the wavelength count. Example: 3 colorants × 16 wavelengths = 48, and
            // 48/3 = 16. An empty volumes array makes this an integer division by zero.
            int m = volumes.Length;
            int reflectionCount = K.Length / m;
            double[] tempK = new double[reflectionCount];
            double[] tempS = new double[reflectionCount];

            // Mixture K and S are volume-weighted sums over all colorants.
            for (int j = 0; j < reflectionCount; j++)
            {
                double temp_tempK = 0;
                double temp_tempS = 0;

                for (int k = 0; k < m; k++)
                {
                    temp_tempK += volumes[k] * K[k, j];
                    temp_tempS += volumes[k] * S[k, j];
                }

                tempK[j] = temp_tempK;
                tempS[j] = temp_tempS;
            }

            double m2;
            for (int j = 0; j < tempK.Length; j++)
            {
                // K/S cases: with both positive, the formula applies. K > 0 with no scattering
                // gives 0, scattering with no absorption gives 1, and both zero gives 2 − √3, the
                // value the formula gives at K/S = 1.
                if (tempK[j] > 0)
                {
                    if (tempS[j] > 0)
                    {
                        // Worked number: K/S = 0.5 gives R∞ = 1.5 − √1.25 ≈ 0.382.
                        m2 = tempK[j] / tempS[j];
                        reflectance = 1.0 + m2 - Math.Sqrt(m2 * m2 + 2.0 * m2);
                    }
                    else
                    {
                        reflectance = 0;
                    }
                }
                else
                {
                    if (tempS[j] > 0)
                    {
                        reflectance = 1.0;
                    }
                    else
                    {
                        reflectance = 2.0 - Math.Sqrt(3.0);
                    }
                }
                // Forward Saunderson correction plus the correction term. With the defaults, R∞ =
                // 0.382 gives 0.04 + 0.4896 × 0.382/(1 − 0.49 × 0.382) ≈ 0.270 before
                // dRCorrections is added.
                reflections[j] = _alphaK1 + _OneMinK1_OneMinK2 * reflectance / (1.0 - _saundersonK2 * reflectance) + dRCorrections[j];
            }
        }

        /// <summary>
        /// Same calculation as the overload above, but the mixture K and S are written into
        /// caller-supplied arrays so the caller can read them afterwards.
        /// </summary>
        public void GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, ref double[] tempK, ref double[] tempS, ref double[] reflections)
        {
            double reflectance = 0;

            int m = volumes.Length;
            int reflectionCount = K.Length / m;

            for (int j = 0; j < reflectionCount; j++)
            {
                double temp_tempK = 0;
                double temp_tempS = 0;

                for (int k = 0; k < m; k++)
                {
                    temp_tempK += volumes[k] * K[k, j];
                    temp_tempS += volumes[k] * S[k, j];
                }

                tempK[j] = temp_tempK;
                tempS[j] = temp_tempS;
            }
            double m2;
            // This pass runs over tempK.Length. tempK, tempS, dRCorrections and reflections
            // therefore need at least that many entries.
            for (int j = 0; j < tempK.Length; j++)
            {
                if (tempK[j] > 0)
                {
                    if (tempS[j] > 0)
                    {
                        m2 = tempK[j] / tempS[j];
                        reflectance = 1.0 + m2 - Math.Sqrt(m2 * m2 + 2.0 * m2);
                    }
                    else
                    {
                        reflectance = 0;
                    }
                }
                else
                {
                    if (tempS[j] > 0)
                    {
                        reflectance = 1.0;
                    }
                    else
                    {
                        reflectance = 2.0 - Math.Sqrt(3.0);
                    }
                }

                reflections[j] = _alphaK1 + _OneMinK1_OneMinK2 * reflectance / (1.0 - _saundersonK2 * reflectance) + dRCorrections[j];
            }
        }

        /// <summary>
        /// Kubelka-Munk reflectance for a layer of finite thickness over a background. The
        /// background reflectance must already be Saunderson-corrected, and the result gets the
        /// forward Saunderson correction without dRCorrections.
        /// </summary>
        public void GetTheoreticalTranslucentReflectance(double[] volumes, double[,] K, double[,] S, double[] SAbs,
                                                         double[] saundersonCorrectedBackgroundReflectance, double thickness, ref double[] reflections)
        {
            int m = volumes.Length;
            int reflectionCount = K.Length / m;
            double[] sumK = new double[reflectionCount];
            double[] sumS = new double[reflectionCount];
            double totalPigmentVolume = 0;
            for (int i = 0; i < reflectionCount; i++)
            {
                double sum_K = 0;
                double sum_S = 0;
                for (int j = 0; j < m; j++)
                {
                    sum_K += volumes[j] * K[j, i];
                    sum_S += volumes[j] * S[j, i];
                    // Total colorant volume is summed once, on the first wavelength pass, and
                    // later divides sumS to give scattering per unit of volume.
                    if (i == 0) totalPigmentVolume += volumes[j];
                }
                sumK[i] = sum_K;
                sumS[i] = sum_S;
            }

            for (int i = 0; i < sumK.Length; i++)
            {
                // With a = 1 + K/S and b = √(a² − 1), a − b equals R∞. Each wavelength therefore
                // needs a nonzero scattering sum for the ratio to be finite.
                double temp = 1.0 + sumK[i] / sumS[i]; // Xo
                double tempB = Math.Sqrt(temp * temp - 1.0);
                // b · S/volume · thickness is the optical thickness term. Its hyperbolic cotangent
                // weights how much of the background shows through.
                double temp2 = (tempB * (sumS[i] / totalPigmentVolume)) * thickness; // bs * Cv * dx
                double temp3 = (tempB * (1.0 / Math.Tanh(temp2)));
                // When the layer gets thick, the cotangent tends to 1 and a + b = 1/R∞. The
                // expression then reduces to R∞, whatever the background reflectance is.
                double tempR = (1 - saundersonCorrectedBackgroundReflectance[i] * (temp - temp3)) / (temp - saundersonCorrectedBackgroundReflectance[i] + temp3);
                reflections[i] = _alphaK1 + _OneMinK1_OneMinK2 * tempR / (1 - _saundersonK2 * tempR);
            }
        }

        #endregion

        #region Specials
        /// <summary>
        /// Inverse Saunderson correction: it removes the surface terms from measured reflectance,
        /// giving r = (R − αK1)/((1−K1)(1−K2) + K2(R − αK1)). Example with the defaults: 0.270
        /// returns to about 0.382.
        /// </summary>
        public void GetSaundersonCorrectedReflectance(double[] reflectance, ref double[] correctedReflectance)
        {
            for (int i = 0; i < reflectance.Length; i++)
            {
                correctedReflectance[i] = (reflectance[i] - _alphaK1) /
                                                   (
                                                       _OneMinK1_OneMinK2
                                                       + _saundersonK2 * (reflectance[i] - _alphaK1)
                                                   );
            }
        }

        /// <summary>
        /// Forward Saunderson correction written over a common denominator, the exact inverse of
        /// GetSaundersonCorrectedReflectance. No dRCorrections term is added here.
        /// </summary>
        public void GetReversedSaundersonCorrectedReflectance(double[] correctedReflectance, ref double[] reflectance)
        {
            for (int i = 0; i < correctedReflectance.Length; i++)
            {
                reflectance[i] = (correctedReflectance[i] * _OneMinK1_OneMinK2 - correctedReflectance[i] * _saundersonK2 * _alphaK1 + _alphaK1) /
                                 (1.0 - correctedReflectance[i] * _saundersonK2);
            }
        }

        #endregion

        #region Robustness

        /// <summary>
        /// Builds the robustness helper from the current table source, illuminant, observer,
        /// geometry, Saunderson constants and CMC weights. These are passed as values, so later Set
        /// calls need a new Init. The optional and excluded flags are passed through.
        /// </summary>
        public void InitRobustnessCalculator(double[,] K, double[,] S, double dosageStDev, double relDosageStDev, bool[] optionals, bool[] excludeds)
        {
            _rc = new RobustnessCalculator(_weighttableType, _illumination, _observer, _firstWavelength, _wavelengthInterval,
                _reflectionCount, dosageStDev, relDosageStDev, K, S, _saundersonAlpha, _saundersonK1, _saundersonK2, _c, _l, optionals, excludeds);
        }

        /// <summary>
        /// Same as the overload above, without the optional and excluded flag arrays.
        /// </summary>
        public void InitRobustnessCalculator(double[,] K, double[,] S, double dosageStDev, double relDosageStDev)
        {
            _rc = new RobustnessCalculator(_weighttableType, _illumination, _observer, _firstWavelength, _wavelengthInterval,
                _reflectionCount, dosageStDev, relDosageStDev, K, S, _saundersonAlpha, _saundersonK1, _saundersonK2, _c, _l);
        }

        /// <summary>
        /// Does nothing if no robustness helper exists yet. The background is Saunderson-corrected
        /// here before it is handed over, matching what GetTheoreticalTranslucentReflectance
        /// expects. If Sabs or the background is null, both go as null and only the thickness is
        /// set.
        /// </summary>
        public void InitRobustnessCalculatorForTranslucent(double[] Sabs, double[] backgroundReflectance, double thickness)
        {
            if (_rc != null)
            {
                if (Sabs != null && backgroundReflectance != null)
                {
                    double[] saundersonCorrectedBackgroundReflectance = new double[backgroundReflectance.Length];
                    GetSaundersonCorrectedReflectance(backgroundReflectance, ref saundersonCorrectedBackgroundReflectance);
                    _rc.InitForTranslucent(Sabs, saundersonCorrectedBackgroundReflectance, thickness);
                }
                else
                {
                    _rc.InitForTranslucent(null, null, thickness);
                }
            }
        }

        /// <summary>
        /// Needs InitRobustnessCalculator first. Until then _rc is null and the call throws
        /// NullReferenceException.
        /// </summary>
        public void GetRobustness(double[] volumes, ref double robustness)
        {
            robustness = _rc.CalculateRobustness(volumes);
        }

        public void GetDosingErrordE2000(double[] volumes, ref double dosingErrordE2000)
        {
            dosingErrordE2000 = _rc.CalculateDosingErrordE2000(volumes);
        }

        #endregion

        #region ColorStrength

        /// <summary>
        /// Uses the default search settings below, with the current Saunderson constants copied by
        /// value.
        /// </summary>
        public void InitColorStrengthCalculator()
        {
            _csc = new ColorStrengthCalculator(_saundersonAlpha, _saundersonK1, _saundersonK2, 
                                               ColorStrengthCalculatorFromM, ColorStrengthCalculatorToM, ColorStrengthCalculatorMaxIterations);
        }

        public void InitColorStrengthCalculator(double fromM, double toM, int maxIterations)
        {
            _csc = new ColorStrengthCalculator(_saundersonAlpha, _saundersonK1, _saundersonK2, fromM, toM, maxIterations);
        }

        /// <summary>
        /// Defaults for the colour-strength helper: fromM 0, toM 2 and 1000 maximum iterations.
        /// They are passed to the helper as they stand.
        /// </summary>
        private static readonly double ColorStrengthCalculatorFromM = 0.0;
        private static readonly double ColorStrengthCalculatorToM = 2.0;
        private static readonly double ColorStrengthCalculatorMaxIterations = 1000;

        /// <summary>
        /// Wraps one reference and one comparison reflectance into single-item lists and returns
        /// the first averaged ΔE. The bool result and LastErrorType follow the list overload.
        /// </summary>
        public bool GetColorStrength(double[] referenceReflectance, double[] compareReflectance, ref double m, ref double dEcieLab)
        {
            List<double[]> referenceReflectances = new List<double[]>() { referenceReflectance };
            List<double[]> compareReflectances = new List<double[]>() { compareReflectance };
            double[] averagedEcieLab = new double[1];
            bool returnValue = GetColorStrength(referenceReflectances, compareReflectances, ref m, ref averagedEcieLab);
            dEcieLab = averagedEcieLab[0];
            return returnValue;
        }

        /// <summary>
        /// Throws until InitColorStrengthCalculator has run. On failure it copies the helper's
        /// error into LastErrorType and returns false.
        /// </summary>
        public bool GetColorStrength(List<double[]> referenceReflectances, List<double[]> compareReflectances, ref double m, ref double[] averagedEcieLab)
        {
            if (_csc == null)
            {
                throw new InvalidOperationException("The InitColorStrengthCalculator method must be called before ColorStrength can be called.");
            }
            bool returnValue = false;
            this.ResetLastErrorType();
            returnValue = _csc.Calculate(referenceReflectances, compareReflectances, out averagedEcieLab, out m);
            if (!returnValue)
            {
                LastErrorType = _csc.LastErrorType;
            }
            return returnValue;
        }

        #endregion

        #region Hiding + CC

        /// <summary>
        /// Builds the hiding helper with the default choices: no Saunderson background correction
        /// and opacity based on ΔE CMC.
        /// </summary>
        public void InitHidingCalculator(double[] darkBgReflections, double[] lightBgReflections, double filmThickness, double[,] kValues, double[,] sValues)
        {
            _hc = new HidingCalculator(_weighttableType, darkBgReflections, lightBgReflections, filmThickness, kValues, sValues,
                _saundersonAlpha, _saundersonK1, _saundersonK2, BackgroundCorrection.NoSaundersonBackgroundCorrection, OpacityBase.ColorDiffdEcmc);
        }

        /// <summary>
        /// Same as the overload above with an explicit background correction and opacity basis. The
        /// Saunderson constants and table source are copied by value.
        /// </summary>
        public void InitHidingCalculator(double[] darkBgReflections, double[] lightBgReflections, double filmThickness, double[,] kValues, double[,] sValues,
                                         BackgroundCorrection backgroundCorrection, OpacityBase opacityBase)
        {
            _hc = new HidingCalculator(_weighttableType, darkBgReflections, lightBgReflections, filmThickness, kValues, sValues,
                _saundersonAlpha, _saundersonK1, _saundersonK2, backgroundCorrection, opacityBase);
        }

        /// <summary>
        /// The helper first prepares for the given volumes, then evaluates opacity with this
        /// calculator passed in for the colour work. It needs InitHidingCalculator first.
        /// </summary>
        public void GetOpacity(double[] volumes, Illuminants ill, Observers obs, ref double opacity)
        {
            _hc.PrepareCalculations(volumes);
            _hc.CalculateOpacity(ill, obs, this, out opacity);
        }

        /// <summary>
        /// Same as GetOpacity but prepares for a trial film thickness. It serves
        /// GetHidingThickness, which varies the thickness.
        /// </summary>
        private void GetOpacity(double[] volumes, Illuminants ill, Observers obs, double filmThickness, ref double opacity)
        {
            _hc.PrepareCalculations(volumes, filmThickness);
            _hc.CalculateOpacity(ill, obs, this, out opacity);
        }

        /// <summary>
        /// Same preparation as GetOpacity, followed by a contrast-ratio evaluation.
        /// </summary>
        public void GetContrastRatio(double[] volumes, Illuminants ill, Observers obs, ref double contrastRatio)
        {
            _hc.PrepareCalculations(volumes);
            _hc.CalculateContrastRatio(ill, obs, this, out contrastRatio);
        }

        /// <summary>
        /// Throws if the hiding helper is missing. Otherwise any non-NoError result from the helper
        /// goes into LastErrorType and the method returns false.
        /// </summary>
        public bool GetHidingReflections(double[] DarkReflections, double[] LightReflections, ref double[] HidingReflections)
        {
            if (_hc == null)
            {
                throw new InvalidOperationException("The InitHidingCalculator method must be called before GetHidingReflections can be called.");
            }
            this.ResetLastErrorType();
            LastErrorTypes errorType = _hc.CalculateHidingReflections(DarkReflections, LightReflections, out HidingReflections);
            if (errorType != LastErrorTypes.NoError)
            {
                LastErrorType = errorType;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches for the film thickness whose opacity value (a dark/light colour difference) is
        /// within 0.001 of the target. totalThickness is both the starting guess and the result.
        /// Example from 10: evaluate at 10, then move by ±5, then ±2.5, halving the step each time.
        /// </summary>
        public void GetHidingThickness(double[] volumes, Illuminants ill, Observers obs, double maxDarkLightColorDifference, int maxlayerCount, ref double totalThickness)
        {
            double thickness;
            bool finished = false;
            double step = 0;
            double previousThickness = totalThickness;
            double colorDifference = 0;
            double tolerance = 0.001;
            int unchangedCount = 0;

            while (!finished)
            {
                // Above 1e6 the search stops and returns. totalThickness then keeps the last
                // thickness that was evaluated.
                thickness = totalThickness + step;
                if (thickness > 1e6)
                {
                    return;
                }

                double opacity = -1;
                GetOpacity(volumes, ill, obs, thickness, ref opacity);
                colorDifference = opacity;

                // The first evaluation uses the start thickness itself. Only then does the step
                // become that thickness, to be halved below.
                if (step == 0)
                {
                    step = thickness;
                }

                // At or below the target the film hides enough, so the step turns negative
                // (thinner) unless it is already within tolerance. Above the target the step turns
                // positive (thicker).
                if (colorDifference <= maxDarkLightColorDifference)
                {
                    if (Math.Abs(colorDifference - maxDarkLightColorDifference) < tolerance)
                    {
                        finished = true;
                    }
                    else
                    {
                        step = -Math.Abs(step) / 2;
                    }
                }
                else
                {
                    step = Math.Abs(step) / 2;
                }

                totalThickness = thickness;

                // The thickness counts as unchanged when it repeats exactly. After four repeats in
                // a row the search stops, which ends the loop for a start value of 0, where the
                // step stays 0.
                if (!finished)
                {
                    if (totalThickness != previousThickness)
                    {
                        previousThickness = totalThickness;
                        unchangedCount = 0;
                    }
                    else
                    {
                        unchangedCount++;
                        if (unchangedCount >= 4)
                        {
                            finished = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region Color Inconstancy
        /// <summary>
        /// Passes this calculator along with the current illuminant and observer as the reference
        /// conditions, and the given pair as the test conditions.
        /// </summary>
        public void InitColorInconstancyCalculator(Illuminants illTest, Observers obsTest)
        {
            _cic = new ColorInconstancyCalculator(this, _illumination, _observer, illTest, obsTest);
        }

        /// <summary>
        /// Needs InitColorInconstancyCalculator first; until then _cic is null.
        /// </summary>
        public void GetColorInconstancy(double[] reflections, ref double colorInconstancy)
        {
            colorInconstancy = _cic.Calculate(reflections);
        }

        #endregion

        #region Whiteness

        /// <summary>
        /// Weights on the x and y chromaticity differences in the CIE whiteness formula used below.
        /// </summary>
        private static readonly double CIEWhitenessX = 800;
        private static readonly double CIEWhitenessY = 1700;

        /// <summary>
        /// W = Y + 800(xn − x) + 1700(yn − y), with xn and yn taken from the current white point.
        /// Example: a sample with the white point's chromaticity scores W = Y.
        /// </summary>
        public void GetWhitenessCieChinaFromXYZ(double[] XYZ, ref double wCie)
        {
            double[] xyY1 = new double[3];
            GetxyYFromXYZ(new double[] { _X0, _Y0, _Z0 }, ref xyY1);
            double[] xyY2 = new double[3];
            GetxyYFromXYZ(XYZ, ref xyY2);
            wCie = XYZ[1] + CIEWhitenessX * (xyY1[0] - xyY2[0]) + CIEWhitenessY * (xyY1[1] - xyY2[1]);
        }

        /// <summary>
        /// Goes through XYZ with the current white point, then applies the same whiteness formula.
        /// </summary>
        public void GetWhitenessCieChinaFromLab(double[] Lab, ref double wCie)
        {
            double[] XYZ = new double[3];
            GetXYZFromLab(Lab, ref XYZ);
            GetWhitenessCieChinaFromXYZ(XYZ, ref wCie);
        }

        /// <summary>
        /// Twelve weighting factors. They are paired with reflectance from index 0, whatever the
        /// configured first wavelength is.
        /// </summary>
        private static readonly double[] R457WeighingFactors = new double[] { 1.0, 6.7, 18.2, 34.5, 57.6, 82.5, 100, 88.7, 53.1, 20.3, 5.6, 0.3 };
        /// <summary>
        /// Static initialisers run in text order, so R457WeighingFactors must stay declared above
        /// these two sums.
        /// </summary>
        private static readonly double R457WeighingFactorSum10 = SumR57Weights(R457WeighingFactors, 1);
        private static readonly double R457WeighingFactorSum20 = SumR57Weights(R457WeighingFactors, 2);

        /// <summary>
        /// Weighted mean of the leading reflectance values. Example: a flat reflectance of 0.8
        /// gives 0.8, because the weights are normalised by their sum.
        /// </summary>
        public void GetWhitenessR457(double[] reflectance, ref double R457)
        {
            R457 = 0;
            // More than 16 values uses every factor on reflectance[0..11]. Otherwise every second
            // factor (indices 0, 2 … 10) is paired with reflectance[0..5], and the divisor is then
            // 235.5 instead of 468.5.
            int c = (reflectance.Length > 16) ? 1 : 2;
            int i = 0;

            for (int j = 0; j < R457WeighingFactors.Length; j += c)
            {
                R457 = R457 + reflectance[i++] * R457WeighingFactors[j];
            }

            R457 /= ((c == 1) ? R457WeighingFactorSum10 : R457WeighingFactorSum20);
        }

        /// <summary>
        /// Simple index L* − 3b*, so yellowish samples (positive b*) score lower.
        /// </summary>
        public void GetWhitenessFromLab(double[] Lab, ref double whiteness)
        {
            whiteness = Lab[0] - 3 * Lab[2];
        }

        /// <summary>
        /// X and Z coefficients for the ASTM yellowness index below.
        /// </summary>
        private static readonly double ASTM31315E1CXD65 = 1.3013;
        private static readonly double ASTM31315E1CZD65 = 1.1498;

        /// <summary>
        /// Returns the ASTM whiteness only for samples with Y ≥ 65 and C* ≤ 10, and 0 otherwise. C*
        /// is measured against the current white point, while the formula uses the fixed xn and yn
        /// constants.
        /// </summary>
        public void GetWhitenessAstmE31315E1FromXYZ(double[] XYZ, ref double whitenessIndex)
        {
            // Lightness is checked before chroma, so a dark sample skips the Lab and LCh work.
            if (XYZ[1] >= ASTM31315E1WIMINY)
            {
                double[] Lab = new double[3];
                GetLabFromXYZ(XYZ, ref Lab);
                double[] LCh = new double[3];
                GetLChFromLab(Lab, ref LCh);
                if (LCh[1] <= ASTM31315E1WIMAXC)
                {
                    double[] xyY = new double[3];
                    GetxyYFromXYZ(XYZ, ref xyY);
                    // Corrections for illuminant/observer apply (800x)
                    whitenessIndex = XYZ[1] + ASTM31315E1WIX * (ASTM31315E1Xn - xyY[0]) + ASTM31315E1WIY * (ASTM31315E1Yn - xyY[1]);
                }
                else
                {
                    whitenessIndex = ASTM31315E1WINOTFEASIBLE;
                }
            }
            else
            {
                whitenessIndex = ASTM31315E1WINOTFEASIBLE;
            }
        }

        /// <summary>
        /// Same limits as the XYZ version in the other order: chroma first, then Y of the XYZ
        /// reconstructed from LCh with the current white point.
        /// </summary>
        public void GetWhitenessAstmE31315E1FromLCh(double[] LCh, ref double whitenessIndex)
        {
            if (LCh[1] <= ASTM31315E1WIMAXC)
            {
                double[] Lab = new double[3];
                GetLabFromLCh(LCh, ref Lab);
                double[] XYZ = new double[3];
                GetXYZFromLab(Lab, ref XYZ);
                if (XYZ[1] >= ASTM31315E1WIMINY)
                {
                    double[] xyY = new double[3];
                    GetxyYFromXYZ(XYZ, ref xyY);
                    whitenessIndex = XYZ[1] + ASTM31315E1WIX * (ASTM31315E1Xn - xyY[0]) + ASTM31315E1WIY * (ASTM31315E1Yn - xyY[1]);
                }
                else
                {
                    whitenessIndex = ASTM31315E1WINOTFEASIBLE;
                }
            }
            else
            {
                whitenessIndex = ASTM31315E1WINOTFEASIBLE;
            }
        }

        /// <summary>
        /// Constants for the ASTM whiteness and tint formulas. Xn and Yn are fixed chromaticities,
        /// unlike the CIE whiteness method, which reads the configured white point.
        /// </summary>
        private static readonly double ASTM31315E1WIX = 800;
        private static readonly double ASTM31315E1WIY = 1700;

        private static readonly double ASTM31315E1Xn = 0.3138;
        private static readonly double ASTM31315E1Yn = 0.3310;

        /// <summary>
        /// Feasibility limits: Y must be at least 65 and C* at most 10. Out-of-range samples get
        /// the NOTFEASIBLE value 0.
        /// </summary>
        private static readonly double ASTM31315E1WIMINY = 65;
        private static readonly double ASTM31315E1WIMAXC = 10;
        private static readonly double ASTM31315E1WINOTFEASIBLE = 0;

        #endregion

        #region Tint + Yellowness

        // TintIndex (D65/10°)
        private static readonly double ASTM31315E1TX = 900;
        /// <summary>
        /// Tint weights. Tint is 900(xn − x) − 650(yn − y), so a sample at the reference
        /// chromaticity scores 0.
        /// </summary>
        private static readonly double ASTM31315E1TY = 650;

        /// <summary>
        /// Tint from chromaticity alone; Y does not enter.
        /// </summary>
        public void GetTintAstmE31315E1(double[] XYZ, ref double tintIndex)
        {
            double[] xyY = new double[3];
            GetxyYFromXYZ(XYZ, ref xyY);
            tintIndex = ASTM31315E1TX * (ASTM31315E1Xn - xyY[0]) - ASTM31315E1TY * (ASTM31315E1Yn - xyY[1]);
        }

        /// <summary>
        /// Reports b* directly as the yellowness.
        /// </summary>
        public void GetYellowessFromLab(double[] Lab, ref double yellowness)
        {
            yellowness = Lab[2];
        }

        // YellownessIndex (D65/10°)
        private static readonly double ASTM31315E1YIMINh = 75;
        /// <summary>
        /// Hue window, exclusive at both ends: the index is computed only for hues strictly between
        /// 75° and 125°.
        /// </summary>
        private static readonly double ASTM31315E1YIMAXh = 125;

        /// <summary>
        /// Uses hue from Lab against the current white point to decide feasibility, then
        /// 100(1.3013X − 1.1498Z)/Y. Y must be nonzero for a finite result.
        /// </summary>
        public void GetYellownessAstmE31315E1FromXYZ(double[] XYZ, ref double yellownessIndex)
        {
            double[] Lab = new double[3];
            GetLabFromXYZ(XYZ, ref Lab);
            double[] LCh = new double[3];
            GetLChFromLab(Lab, ref LCh);
            if (LCh[2] > ASTM31315E1YIMINh && LCh[2] < ASTM31315E1YIMAXh)
            {
                yellownessIndex = 100 * (ASTM31315E1CXD65 * XYZ[0] - ASTM31315E1CZD65 * XYZ[2]) / XYZ[1];
            }
            else
            {
                yellownessIndex = ASTM31315E1YINOTFEASIBLE;
            }
        }

        /// <summary>
        /// Checks the hue window before converting, so out-of-window samples skip the conversion.
        /// Otherwise it computes the same index as the XYZ version.
        /// </summary>
        public void GetYellownessAstmE31315E1FromLCh(double[] LCh, ref double yellownessIndex)
        {
            if (LCh[2] > ASTM31315E1YIMINh && LCh[2] < ASTM31315E1YIMAXh)
            {
                double[] Lab = new double[3];
                GetLabFromLCh(LCh, ref Lab);
                double[] XYZ = new double[3];
                GetXYZFromLab(Lab, ref XYZ);
                yellownessIndex = 100 * (ASTM31315E1CXD65 * XYZ[0] - ASTM31315E1CZD65 * XYZ[2]) / XYZ[1];
            }
            else
            {
                yellownessIndex = ASTM31315E1YINOTFEASIBLE;
            }
        }

        /// <summary>
        /// Value returned when the hue lies outside the window.
        /// </summary>
        private static readonly double ASTM31315E1YINOTFEASIBLE = 0;

        #endregion

        #region ColorDepth
        /// <summary>
        /// Sums the Kubelka-Munk function (1−r)²/(2r) over Saunderson-corrected reflectances. A
        /// null input gives 0, and any corrected value of 0 or below gives +∞ and stops. Example: r
        /// = 0.382 contributes about 0.5.
        /// </summary>
        public void GetSumKoverS(double[] reflectionsAsFractions, ref double sumKoverS)
        {
            sumKoverS = 0;
            if (reflectionsAsFractions != null)
            {
                double[] corrReflectance = new double[reflectionsAsFractions.Length];
                GetSaundersonCorrectedReflectance(reflectionsAsFractions, ref corrReflectance);
                foreach (double reflection in corrReflectance)
                {
                    if (reflection > 0)
                        sumKoverS += ((1 - reflection) * (1 - reflection)) / (2 * reflection);
                    else
                    {
                        sumKoverS = Double.PositiveInfinity;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Arrays longer than three are treated as spectra and weighted into XYZ. Three or fewer
        /// elements are passed on as XYZ unchanged, by reference.
        /// </summary>
        public bool GetStandardColorDepth(double[] reflectanceOrXYZ, ref double[] SCD)
        {
            double[] XYZ = new double[3];
            if (reflectanceOrXYZ.Length > 3)
                GetXYZFromReflections(reflectanceOrXYZ, ref XYZ);
            else
                XYZ = reflectanceOrXYZ;
            StandardColorDepth_DIN53235 SCDCalc = new StandardColorDepth_DIN53235(this);
            return SCDCalc.GetStandardColorDepthFromXYZ(XYZ, ref SCD);
        }

        /// <summary>
        /// Builds a colour-depth helper with its default settings and evaluates each requested
        /// method.
        /// </summary>
        public bool GetStandardColorDepth(double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods methods, ref double[] SCDs)
        {
            StandardColorDepth_DIN53235 SCDCalc = new StandardColorDepth_DIN53235(this);
            return GetStandardColorDepth(SCDCalc, reflectanceStandard, reflectanceBatch, methods, ref SCDs);
        }

        /// <summary>
        /// Same as the overload above with an explicit threshold and iteration limit for the
        /// colour-depth helper.
        /// </summary>
        public bool GetStandardColorDepth(double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods methods, double threshold, int maxIter, ref double[] SCDs)
        {
            StandardColorDepth_DIN53235 SCDCalc = new StandardColorDepth_DIN53235(this, threshold, maxIter);
            return GetStandardColorDepth(SCDCalc, reflectanceStandard, reflectanceBatch, methods, ref SCDs);
        }

        /// <summary>
        /// Checks the flags in a fixed order from 1/1 through 1/200 to ClosestToZero and packs the
        /// results into SCDs in that order. SCDs needs one slot per requested flag. After the first
        /// failure the failing value is still stored, but later flags are skipped.
        /// </summary>
        private static bool GetStandardColorDepth(StandardColorDepth_DIN53235 SCDCalc, double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods methods, ref double[] SCDs)
        {
            bool ret = true; // Success, i.e. no Exceptions

            double R457SCD = 0;
            int i = 0;
            if (ret && ((methods & ColorStrengthMethods.BDepth_1_1) == ColorStrengthMethods.BDepth_1_1))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_1_1, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            if (ret && ((methods & ColorStrengthMethods.BDepth_1_3) == ColorStrengthMethods.BDepth_1_3))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_1_3, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            if (ret && ((methods & ColorStrengthMethods.BDepth_1_9) == ColorStrengthMethods.BDepth_1_9))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_1_9, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            if (ret && ((methods & ColorStrengthMethods.BDepth_1_25) == ColorStrengthMethods.BDepth_1_25))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_1_25, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            if (ret && ((methods & ColorStrengthMethods.BDepth_1_200) == ColorStrengthMethods.BDepth_1_200))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_1_200, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            if (ret && ((methods & ColorStrengthMethods.BDepth_ClosestToZero) == ColorStrengthMethods.BDepth_ClosestToZero))
            {
                ret = SCDCalc.GetStandardColorDepthForStandardAndBatch(reflectanceStandard, reflectanceBatch, ColorStrengthMethods.BDepth_ClosestToZero, ref R457SCD);
                SCDs[i++] = R457SCD;
            }

            // True only if every requested method succeeded.
            return ret;
        }
        #endregion

        #region Contrast Ratio

        /// <summary>
        /// The ISO method works on raw reflectance. The others first weight both spectra into XYZ
        /// with the current tables. A method value with no matching case leaves contrastRatio
        /// unchanged.
        /// </summary>
        public void GetContrastRatio(ContrastRatioMethods method, double[] darkBgReflections, double[] lightBgReflections, ref double contrastRatio)
        {
            if (method == ContrastRatioMethods.ISO)
            {
                GetContrastRatioISO(darkBgReflections, lightBgReflections, ref contrastRatio);
                return;
            }

            double[] darkBgXYZ = new double[3], lightBgXYZ = new double[3];
            GetXYZFromReflections(darkBgReflections, ref darkBgXYZ);
            GetXYZFromReflections(lightBgReflections, ref lightBgXYZ);

            switch (method)
            {
                // The CIELAB variant reports ΔE*ab between the films over the dark and light
                // backgrounds rather than a quotient.
                case ContrastRatioMethods.CIELAB:
                    double[] darkBgLab = new double[3], lightBgLab = new double[3];
                    GetLabFromXYZ(darkBgXYZ, ref darkBgLab);
                    GetLabFromXYZ(lightBgXYZ, ref lightBgLab);
                    GetContrastRatioCIELAB(darkBgLab, lightBgLab, ref contrastRatio);
                    break;
                case ContrastRatioMethods.ASTM:
                    GetContrastRatioASTM(darkBgXYZ, lightBgXYZ, ref contrastRatio);
                    break;
                case ContrastRatioMethods.SIK:
                    GetContrastRatioSIK(darkBgXYZ, lightBgXYZ, ref contrastRatio);
                    break;
            }
        }

        /// <summary>
        /// Ratio of summed reflectances over dark and light backgrounds. The light array needs at
        /// least as many entries as the dark one. Example: sums 8 and 10 give 0.8.
        /// </summary>
        public void GetContrastRatioISO(double[] darkBgReflections, double[] lightBgReflections, ref double contrastRatio)
        {
            double sumDarkBg = 0;
            double sumLightBg = 0;

            for (int i = 0; i < darkBgReflections.Length; i++)
            {
                sumDarkBg += darkBgReflections[i];
                sumLightBg += lightBgReflections[i];
            }

            // A light-background sum of 0 or below gives double.MaxValue instead of a division.
            if (sumLightBg > 0)
                contrastRatio = sumDarkBg / sumLightBg;
            else
                contrastRatio = Double.MaxValue;
        }

        /// <summary>
        /// Plain Euclidean Lab distance between the two films.
        /// </summary>
        public void GetContrastRatioCIELAB(double[] darkBgLab, double[] lightBgLab, ref double contrastRatio)
        {
            GetdEabFromLab(darkBgLab, lightBgLab, ref contrastRatio);
        }

        /// <summary>
        /// Ratio of Y values. Y over the light background must be nonzero for a finite result.
        /// </summary>
        public void GetContrastRatioASTM(double[] darkBgXYZ, double[] lightBgXYZ, ref double contrastRatio)
        {
            contrastRatio = darkBgXYZ[1] / lightBgXYZ[1];
        }

        /// <summary>
        /// Ratio of X+Y+Z totals. Only an exactly zero light total returns double.MaxValue; a
        /// negative total is still divided.
        /// </summary>
        public void GetContrastRatioSIK(double[] darkBgXYZ, double[] lightBgXYZ, ref double contrastRatio)
        {
            double sumDarkBg = 0;
            double sumLightBg = 0;

            for (int i = 0; i < darkBgXYZ.Length; i++)
            {
                sumDarkBg += darkBgXYZ[i];
                sumLightBg += lightBgXYZ[i];
            }

            if (sumLightBg != 0)
                contrastRatio = sumDarkBg / sumLightBg;
            else
                contrastRatio = Double.MaxValue;
        }

        #endregion

        #region Color Differences

        /// <summary>
        /// CMC difference with weights computed from the sample's own LCh. Lightness and chroma use
        /// the _l and _c fields, and the l argument divides only the hue term.
        /// </summary>
        public void GetdEcmc(double[] LChSample, double[] LChImitation, ref double dEcmc, double l = 1.0)
        {
            double SL = 0.0, SC = 0.0, SH = 0.0;
            Calculate_SL_SC_Sh(LChSample, ref SL, ref SC, ref SH);
            Calculate_dEcmc(LChSample, LChImitation, SL, SC, SH, l, ref dEcmc);
        }

        /// <summary>
        /// Uses the stored standard sample and its cached weights for A, D65 or TL84 with the 10°
        /// observer. The cache is filled by the matching SetSampleLCh call and holds zeros until
        /// then. Other illuminants or observers throw.
        /// </summary>
        public void GetdEcmc(Illuminants illumuninant, Observers observer, double[] LChImitation, ref double dEcmc, double l = 1.0)
        {
            if (observer != Observers.CIE10degree)
            {
                throw new ArgumentException("This method only supports CIE10degree observers.");
            }
            double SL, SC, SH;
            if (illumuninant == Illuminants.A)
            {
                _tempLCh[0] = _sampleLChA10[0];
                _tempLCh[1] = _sampleLChA10[1];
                _tempLCh[2] = _sampleLChA10[2];
                SL = _S_L_A10;
                SC = _S_C_A10;
                SH = _S_h_A10;
            }
            else if (illumuninant == Illuminants.D65)
            {
                _tempLCh[0] = _sampleLChD6510[0];
                _tempLCh[1] = _sampleLChD6510[1];
                _tempLCh[2] = _sampleLChD6510[2];
                SL = _S_L_D6510;
                SC = _S_C_D6510;
                SH = _S_h_D6510;
            }
            else if (illumuninant == Illuminants.TL84)
            {
                _tempLCh[0] = _sampleLChTL8410[0];
                _tempLCh[1] = _sampleLChTL8410[1];
                _tempLCh[2] = _sampleLChTL8410[2];
                SL = _S_L_TL8410;
                SC = _S_C_TL8410;
                SH = _S_h_TL8410;
            }
            else
            {
                throw new ArgumentException("This method does not support User defined illuminations.");
            }

            Calculate_dEcmc(_tempLCh, LChImitation, SL, SC, SH, l, ref dEcmc);
        }

        /// <summary>
        /// CIEDE2000 between two Lab colours with the current kL, kC and kH.
        /// </summary>
        public void GetdE2000FromLab(double[] LabSample, double[] LabImitation, ref double dE2000)
        {
            GetdE2000(LabSample, LabImitation, ref dE2000);
        }

        /// <summary>
        /// Converts both LCh colours (hue in degrees) to Lab first, then uses the same CIEDE2000
        /// calculation.
        /// </summary>
        public void GetdE2000FromLCh(double[] LChSample, double[] LChImitation, ref double dE2000)
        {
            double[] LabSample = _GetLabFromLCh(LChSample);
            double[] LabImitation = _GetLabFromLCh(LChImitation);
            GetdE2000(LabSample, LabImitation, ref dE2000);
        }

        /// <summary>
        /// Difference of the two sample-to-imitation Lab differences, as a Euclidean length.
        /// Example: L* differences of 1 and 0.5 with equal a* and b* give 0.5.
        /// </summary>
        public void GetMIcmc(double[] LabSample1, double[] LabSample2, double[] LabImitation1, double[] LabImitation2, ref double MI)
        {
            double dL = LabImitation1[0] - LabSample1[0] - (LabImitation2[0] - LabSample2[0]);
            double da = LabImitation1[1] - LabSample1[1] - (LabImitation2[1] - LabSample2[1]);
            double db = LabImitation1[2] - LabSample1[2] - (LabImitation2[2] - LabSample2[2]);
            MI = Math.Sqrt(dL * dL + da * da + db * db);
        }

        /// <summary>
        /// Picks the stored Lab standards for the two illuminants, which only the SetSampleLCh
        /// calls fill. Only the 10° observer and A, D65 or TL84 are accepted.
        /// </summary>
        public void GetMIcmc(Illuminants illum1, Illuminants illum2, Observers obs, double[] LabImitation1, double[] labImitation2, ref double MI)
        {
            if (obs != Observers.CIE10degree)
            {
                throw new ArgumentException("This method only supports CIE10degree observers.");
            }
            double[] LabSample1;
            if (illum1 == Illuminants.A)
            {
                LabSample1 = _sampleLabA10;
            }
            else if (illum1 == Illuminants.D65)
            {
                LabSample1 = _sampleLabD6510;
            }
            else if (illum1 == Illuminants.TL84)
            {
                LabSample1 = _sampleLabTL8410;
            }
            else
            {
                throw new ArgumentException("This method does not support User defined illuminations.");
            }

            double[] LabSample2;
            if (illum2 == Illuminants.A)
            {
                LabSample2 = _sampleLabA10;
            }
            else if (illum2 == Illuminants.D65)
            {
                LabSample2 = _sampleLabD6510;
            }
            else if (illum2 == Illuminants.TL84)
            {
                LabSample2 = _sampleLabTL8410;
            }
            else
            {
                throw new ArgumentException("This method does not support User defined illuminations.");
            }

            GetMIcmc(LabSample1, LabSample2, LabImitation1, labImitation2, ref MI);
        }

        /// <summary>
        /// ΔE*ab from LCh input; both colours are converted to Lab first.
        /// </summary>
        public void GetdEab(double[] LCh1, double[] LCh2, ref double dEab)
        {
            double[] Lab1 = _GetLabFromLCh(LCh1);
            double[] Lab2 = _GetLabFromLCh(LCh2);
            GetdEabFromLab(Lab1, Lab2, ref dEab);
        }

        public void GetdEabFromLab(double[] Lab1, double[] Lab2, ref double dEab)
        {
            double dL = Lab1[0] - Lab2[0];
            double da = Lab1[1] - Lab2[1];
            double db = Lab1[2] - Lab2[2];
            dEab = Math.Sqrt(dL * dL + da * da + db * db);
        }

        /// <summary>
        /// Cached CMC weights per stored sample, written only by the matching SetSampleLCh method.
        /// </summary>
        private double _S_L_D6510 = 0;
        private double _S_C_D6510 = 0;
        private double _S_h_D6510 = 0;
        private double _S_L_A10 = 0;
        private double _S_C_A10 = 0;
        private double _S_h_A10 = 0;
        private double _S_L_TL8410 = 0;
        private double _S_C_TL8410 = 0;
        private double _S_h_TL8410 = 0;

        /// <summary>
        /// CMC weighting functions from the standard's LCh. Example: L* = 50 gives S_L ≈ 1.088 and
        /// C* = 30 gives S_C ≈ 2.012. Below L* 16, S_L is fixed at 0.511.
        /// </summary>
        private void Calculate_SL_SC_Sh(double[] LCh, ref double S_L, ref double S_C, ref double S_h)
        {
            if (LCh[0] < 16)
            {
                S_L = 0.511;
            }
            else
            {
                S_L = 0.040975 * LCh[0] / (1.0 + 0.01765 * LCh[0]);
            }
            S_C = 0.0638 * LCh[1] / (1.0 + 0.0131 * LCh[1]) + 0.638;
            //Calculation of T is inlined, to limit value creation
            double temp = LCh[1] * LCh[1];
            // Squaring the squared chroma gives C⁴ without a Pow call. T is then √(C⁴/(C⁴+1900)),
            // so C* = 30 gives about 0.999.
            temp *= temp;
            double T = Math.Sqrt(temp / (temp + 1900.0));
            double F;
            // Hue decides the F formula: 164° up to 345° exclusive uses the 168° form, and other
            // hues use the 35° form. Example: hue 0 gives F ≈ 0.36 + 0.4 × 0.819 ≈ 0.688.
            if (LCh[2] <= 164 || LCh[2] >= 345)
            {
                F = 0.36 + Math.Abs(0.4 * Math.Cos((LCh[2] + 35.0) * DEG2RAD));
            }
            else
            {
                F = 0.56 + Math.Abs(0.2 * Math.Cos((LCh[2] + 168.0) * DEG2RAD));
            }
            // Blends F into S_C by T. At zero chroma T is 0 and S_h equals S_C.
            S_h = S_C * (F * T + 1.0 - T);
        }

        /// <summary>
        /// Any NaN component makes the result NaN. Otherwise it returns the root-sum-square of the
        /// lightness, chroma and hue terms.
        /// </summary>
        private void Calculate_dEcmc(double[] LChSample, double[] LChImitation, double S_L, double S_C, double S_h, double l, ref double dEcmc)
        {
            if (Double.IsNaN(LChSample[0]) || Double.IsNaN(LChImitation[0]) || Double.IsNaN(LChSample[1]) ||
                Double.IsNaN(LChImitation[1]) || Double.IsNaN(LChSample[2]) || Double.IsNaN(LChImitation[2]))
            {
                dEcmc = Double.NaN;
                return;
            }

            double phi = (LChSample[0] - LChImitation[0]) / (_l * S_L);
            double chi = (LChSample[1] - LChImitation[1]) / (_c * S_C);
            double delta_a = 0, delta_b = 0, delta_C = 0, delta_h = 0, delta_Hab = 0;
            CalculateDiffsFromLCh(LChSample, LChImitation, ref delta_a, ref delta_b, ref delta_C, ref delta_h, ref delta_Hab);
            // The hue term uses the signed ΔH from CalculateDiffsFromLCh. Only its square enters
            // the result.
            double psi = delta_Hab / (S_h * l);
            dEcmc = Math.Sqrt(phi * phi + chi * chi + psi * psi);
        }

        /// <summary>
        /// Differences are sample minus imitation. Any NaN input sets all five outputs to NaN.
        /// </summary>
        public void CalculateDiffsFromLCh(double[] LChSample, double[] LChImitation, ref double delta_a, ref double delta_b, ref double delta_C, ref double delta_h, ref double delta_Hab)
        {
            if (Double.IsNaN(LChSample[0]) || Double.IsNaN(LChImitation[0]) || Double.IsNaN(LChSample[1]) ||
                Double.IsNaN(LChImitation[1]) || Double.IsNaN(LChSample[2]) || Double.IsNaN(LChImitation[2]))
            {
                delta_a = Double.NaN;
                delta_b = Double.NaN;
                delta_C = Double.NaN;
                delta_h = Double.NaN;
                delta_Hab = Double.NaN;
                return;
            }

            // Converts both hues to a and b components with the angle in degrees.
            double sampleDelta_a = LChSample[1] * Math.Cos(LChSample[2] * DEG2RAD);
            double sampleDelta_b = LChSample[1] * Math.Sin(LChSample[2] * DEG2RAD);
            double imitateDelta_a = LChImitation[1] * Math.Cos(LChImitation[2] * DEG2RAD);
            double imitateDelta_b = LChImitation[1] * Math.Sin(LChImitation[2] * DEG2RAD);

            delta_a = sampleDelta_a - imitateDelta_a;
            delta_b = sampleDelta_b - imitateDelta_b;
            delta_C = LChSample[1] - LChImitation[1];
            delta_h = LChSample[2] - LChImitation[2];

            // Wraps the hue difference into (−180, 180]. Example: 350° and 10° give 340°, which
            // becomes −20°.
            if (delta_h > 180)
            { delta_h = delta_h - 360; }
            else if (delta_h <= -180)
            { delta_h = delta_h + 360; }

            // ΔH is √(Δa² + Δb² − ΔC²), signed by Δh. Math.Max keeps the root real when rounding
            // makes the difference slightly negative. Equal hues give a sign of 0, so ΔH is 0.
            delta_Hab = Math.Sign(delta_h) * Math.Sqrt(Math.Max(0, delta_a * delta_a + delta_b * delta_b - delta_C * delta_C));
        }

        /// <summary>
        /// CIEDE2000. Lightness and chroma differences are imitation minus sample, which does not
        /// change the result since only squares and the product term enter.
        /// </summary>
        private void GetdE2000(double[] LabSample, double[] LabImitation, ref double dE2000)
        {
            double Cab1 = Math.Sqrt(LabSample[1] * LabSample[1] + LabSample[2] * LabSample[2]);
            double Cab2 = Math.Sqrt(LabImitation[1] * LabImitation[1] + LabImitation[2] * LabImitation[2]);
            double Cabmean = (Cab1 + Cab2) / 2.0;
            double tp = Cabmean * Cabmean * Cabmean * Cabmean * Cabmean * Cabmean * Cabmean;
            // G rescales a*. At a mean chroma of exactly 25, G = 0.5(1 − √0.5) ≈ 0.146. It tends
            // to 0 for high chroma and to 0.5 for neutrals.
            double g = 0.5 * (1.0 - Math.Sqrt(tp / (tp + TWENTYFIVEPOWERSEVEN)));

            double ap1 = (1 + g) * LabSample[1];
            double ap2 = (1 + g) * LabImitation[1];

            double bp1 = LabSample[2];
            double bp2 = LabImitation[2];

            double Cp1 = Math.Sqrt(ap1 * ap1 + bp1 * bp1);
            double Cp2 = Math.Sqrt(ap2 * ap2 + bp2 * bp2);

            // Hue angles in radians moved into [0, 2π).
            double hp1 = Math.Atan2(bp1, ap1); if (hp1 < 0) hp1 += 2 * Math.PI;
            double hp2 = Math.Atan2(bp2, ap2); if (hp2 < 0) hp2 += 2 * Math.PI;

            double deltaLp = LabImitation[0] - LabSample[0];
            double deltaCp = Cp2 - Cp1;
            double deltahp = hp2 - hp1;
            // When either chroma is zero the hue difference is undefined and set to 0. Otherwise
            // it wraps into [−π, π]. Example: 10° − 350° = −340° becomes 20°.
            if (Cp1 == 0 || Cp2 == 0)
            {
                deltahp = 0;
            }
            else if (deltahp > Math.PI)
            {
                deltahp -= 2 * Math.PI;
            }

            else if (deltahp < -Math.PI)
            {
                deltahp += 2 * Math.PI;
            }

            double deltaHp = 2 * Math.Sqrt(Cp1 * Cp2) * Math.Sin(deltahp / 2);

            double Lp = (LabImitation[0] + LabSample[0]) / 2.0;
            double Cp = (Cp2 + Cp1) / 2.0;

            // The mean hue takes the short way round. Example: 350° and 10° are more than 180°
            // apart and sum to 360°, so 180° − 180° gives 0°. With a zero chroma the mean hue is
            // 0.
            double hp = (hp1 + hp2) / 2;
            if (Cp1 == 0 || Cp2 == 0)
            {
                hp = 0;
            }
            else if (Math.Abs(hp1 - hp2) > Math.PI)
            {
                if (hp1 + hp2 < 2 * Math.PI)
                {
                    hp += Math.PI;
                }
                else
                {
                    hp -= Math.PI;
                }
            }
            // Hue-dependent weighting, with the angles written in radians.
            double T = 1.0
                - 0.17 * Math.Cos(hp - Math.PI / 6.0)
                + 0.24 * Math.Cos(2.0 * hp)
                + 0.32 * Math.Cos(3.0 * hp + Math.PI / 30.0)
                - 0.20 * Math.Cos(4.0 * hp - 63.0 * Math.PI / 180.0);

            // The rotation term peaks at a mean hue of 275°, which is why the mean hue is
            // converted back to degrees here.
            double phi = 180 * hp / Math.PI;
            double deltaTheta = 30.0 * Math.Exp(-(
                (phi - 275) / 25) * ((phi - 275) / 25)
            );

            double Cpp = Cp * Cp * Cp * Cp * Cp * Cp * Cp;
            // RC approaches 2 at high chroma. RT is negative RC times sin(2Δθ), which couples the
            // chroma and hue terms.
            double RC = 2.0 * Math.Sqrt(Cpp / (Cpp + TWENTYFIVEPOWERSEVEN));
            double deltampLpmm = (Lp - 50.0);
            // S_L is 1 at L* = 50 and grows with the distance from 50.
            double SL = 1.0 + 0.015 * deltampLpmm * deltampLpmm / Math.Sqrt(20.0 + deltampLpmm * deltampLpmm);
            double SC = 1.0 + 0.045 * Cp;
            double SH = 1.0 + 0.015 * Cp * T;
            double RT = -1.0 * RC * Math.Sin(2.0 * deltaTheta * Math.PI / 180.0);
            double CpCorrected = deltaCp / (_Kc * SC);
            double HpCorrected = deltaHp / (_Kh * SH);
            double curTerm1 = deltaLp / (_Kl * SL);
            double curTerm3 = RT * CpCorrected * HpCorrected;
            // Root of the squared lightness, chroma and hue terms plus the RT cross term, each
            // divided by its k factor.
            dE2000 = Math.Sqrt(curTerm1 * curTerm1 + CpCorrected * CpCorrected + HpCorrected * HpCorrected + curTerm3);
        }

        /// <summary>
        /// Polar to Cartesian with the hue in degrees. L* passes through.
        /// </summary>
        internal static double[] _GetLabFromLCh(double[] LCh)
        {
            double[] Lab = new double[3];
            Lab[0] = LCh[0];
            Lab[1] = LCh[1] * Math.Cos(LCh[2] * DEG2RAD);
            Lab[2] = LCh[1] * Math.Sin(LCh[2] * DEG2RAD);
            return Lab;
        }

        /// <summary>
        /// Hue comes out in [0, 360). Example: a* = 3, b* = −4 gives −53.13°, which becomes
        /// 306.87°.
        /// </summary>
        internal static double[] _GetLChFromLab(double[] Lab)
        {
            double[] LCh = new double[3];
            LCh[0] = Lab[0];
            LCh[1] = Math.Sqrt(Lab[1] * Lab[1] + Lab[2] * Lab[2]);

            // a* = 0 is handled directly: 90° for positive b*, 270° for negative b* and 0° for the
            // origin.
            if (Lab[1] == 0)
            {
                if (Lab[2] > 0)
                {
                    LCh[2] = 90.0;
                }
                else if (Lab[2] < 0)
                {
                    LCh[2] = 270.0;
                }
                else
                {
                    LCh[2] = 0.0;
                }
            }
            else
            {
                // Atan2 gives (−180°, 180°]. Only negative b* values get 360° added, so a* = −3,
                // b* = 0 stays at 180°.
                LCh[2] = Math.Atan2(Lab[2], Lab[1]) * RAD2DEG;
                if (Lab[2] < 0)
                {
                    LCh[2] += 360.0;
                }
            }
            return LCh;
        }

        #endregion

        #region Dhue
        /// <summary>
        /// Compares the given colour with the stored D65 sample, so SetSampleLChD6510 has to run
        /// first.
        /// </summary>
        public void GetDHUED65(double[] Lab, double[] LCh, ref double DHueD65)
        {
            GetDHUED65(_sampleLabD6510[1], Lab[1], _sampleLabD6510[2], Lab[2], _sampleLChD6510[1], LCh[1], ref DHueD65);
        }

        /// <summary>
        /// Derives chroma from each Lab and computes the unsigned hue difference between the two
        /// colours.
        /// </summary>
        public void GetDHUED65FomLab(double[] Lab1, double[] Lab2, ref double DHueD65)
        {
            double[] LCh1 = new double[3];
            double[] LCh2 = new double[3];
            GetLChFromLab(Lab1, ref LCh1);
            GetLChFromLab(Lab2, ref LCh2);
            GetDHUED65(Lab1[1], Lab2[1], Lab1[2], Lab2[2], LCh1[1], LCh2[1], ref DHueD65);
        }

        /// <summary>
        /// Derives a* and b* from each LCh, then computes the same unsigned hue difference.
        /// </summary>
        public void GetDHUED65FromLCh(double[] LCh1, double[] LCh2, ref double DHueD65)
        {
            double[] Lab1 = new double[3];
            double[] Lab2 = new double[3];
            GetLabFromLCh(LCh1, ref Lab1);
            GetLabFromLCh(LCh2, ref Lab2);
            GetDHUED65(Lab1[1], Lab2[1], Lab1[2], Lab2[2], LCh1[1], LCh2[1], ref DHueD65);
        }

        /// <summary>
        /// Unsigned ΔH = √(Δa² + Δb² − ΔC²). Example: (10, 0) against (0, 10), both with C = 10,
        /// gives √200 ≈ 14.14.
        /// </summary>
        private void GetDHUED65(double a1, double a2, double b1, double b2, double C1, double C2, ref double DHueD65)
        {
            DHueD65 = Math.Sqrt((a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2) - (C1 - C2) * (C1 - C2));
        }
        #endregion

        #region Gloss

        /// <summary>
        /// Range limits of the gloss correction. MAXANGLOSSCORRECTION equals the last row of
        /// _JaltaVanGlossCorrectionTable. Table rows lie GLOSSTABLEUNITSINTERVAL (0.5 units) apart.
        /// </summary>
        private static readonly double MAXANGLOSSCORRECTION = 0.03404;
        private static readonly double MINANGLOSSCORRECTION = 0.0;
        private static readonly double GLOSSTABLEUNITSINTERVAL = 0.5;

        /// <summary>
        /// Clamps to 0–100, rounds to one decimal, then rounds up to the next 0.5 step and reads
        /// the row at units × 2. Example: 12.34 becomes 12.3, then 12.5, and reads row 25. At 100
        /// it reads row 200.
        /// </summary>
        public void GetANGlossCorrection(double ANGlossUnits, ref double glossCorrection)
        {
            if (ANGlossUnits < 0.0)
                ANGlossUnits = 0.0;
            if (ANGlossUnits > 100.0)
                ANGlossUnits = 100.0;
            double ANGlossUnits10 = Math.Round(ANGlossUnits, 1);
            // A value already on a 0.5 step has no remainder and keeps its row. Any other value
            // moves up to the next step.
            double rest = ANGlossUnits10 % GLOSSTABLEUNITSINTERVAL;
            double ANGlossUnits5 = ANGlossUnits10;
            if (rest != 0)
            {
                ANGlossUnits5 = (ANGlossUnits10 - rest) + GLOSSTABLEUNITSINTERVAL;
            }
            glossCorrection = _JaltaVanGlossCorrectionTable[(int)(ANGlossUnits5 * 2.0), 1];
        }

        /// <summary>
        /// DataColor gloss from the SCI and SCE spectra, scaled by 1.33 into AN gloss units without
        /// clamping.
        /// </summary>
        public void GetANSCESCIGloss(double[] reflectionSCI, double[] reflectionSCE, ref double ANGlossUnits)
        {
            double DCGlossUnits = 0;
            GetDataColorSCESCIGloss(reflectionSCI, reflectionSCE, ref DCGlossUnits);
            ANGlossUnits = DCGlossUnits * _dataColorGlossUnits2ANGlossUnitsFactor;
        }

        /// <summary>
        /// Same scaling as the spectrum overload above, starting from a Y difference that is
        /// already known.
        /// </summary>
        public void GetANSCESCIGloss(double deltaY, ref double ANGlossUnits)
        {
            double DCGlossUnits = 0;
            GetDataColorSCESCIGloss(deltaY, ref DCGlossUnits);
            ANGlossUnits = DCGlossUnits * _dataColorGlossUnits2ANGlossUnitsFactor;
        }

        /// <summary>
        /// Scales by 1.33 and clamps to 0–100. Example: 40 gives 53.2 and 80 gives 106.4, which is
        /// clamped to 100.
        /// </summary>
        public void GetANGlossFromDataColorGloss(double DCGlossUnits, ref double ANGlossUnits)
        {
            ANGlossUnits = Math.Max(0.0, Math.Min(_maxJaltaVanGlossUnits, DCGlossUnits * _dataColorGlossUnits2ANGlossUnitsFactor));
        }

        /// <summary>
        /// Divides by 1.33 and clamps to 0–100. The upper limit is the 100 of the AN scale, not the
        /// 75 used by GetDataColorSCESCIGloss.
        /// </summary>
        public void GetDataColorGlossFromANGloss(double ANGlossUnits, ref double DCGlossUnits)
        {
            DCGlossUnits = Math.Max(0.0, Math.Min(_maxJaltaVanGlossUnits, ANGlossUnits / _dataColorGlossUnits2ANGlossUnitsFactor));
        }

        /// <summary>
        /// Inverse of the correction table. Negative input counts as 0 and gives 0 units. Input at
        /// or above the maximum gives 100. Anything else is interpolated between neighbouring rows,
        /// which relies on the correction rising with the row index.
        /// </summary>
        public void GetANGlossFromANGlossCorrection(double ANGlossCorrection, ref double ANGlossUnits)
        {
            if (ANGlossCorrection < 0.0)
                ANGlossCorrection = 0.0;

            if (ANGlossCorrection == 0)
            {
                ANGlossUnits = 0;
            }
            else
            {
                if (ANGlossCorrection > MAXANGLOSSCORRECTION)
                {
                    ANGlossCorrection = MAXANGLOSSCORRECTION;
                }

                if (ANGlossCorrection == MAXANGLOSSCORRECTION)
                {
                    ANGlossUnits = 100;
                }
                else
                {
                    // Note: for most of the ANGlossCorrection values the table lookup or iteration is more accurate & faster than using any inverse function
                    for (int i = 1; i < _JaltaVanGlossCorrectionTable.GetLength(0); i++)
                    {
                        if (ANGlossCorrection <= _JaltaVanGlossCorrectionTable[i, 1])
                        {
                            // Interpolate between gloss units[i-1] and  gloss units[i] value for corresponding gloss correction 
                            double diffGlossCorrection = (_JaltaVanGlossCorrectionTable[i, 1] - _JaltaVanGlossCorrectionTable[i - 1, 1]);
                            double diffMeasured = (ANGlossCorrection - _JaltaVanGlossCorrectionTable[i - 1, 1]);
                            // Row i stands for i × 0.5 units. Example: 0.003 falls below row 1
                            // (0.0047), giving 0 + 0.003 × 0.5/0.0047 ≈ 0.32 units.
                            ANGlossUnits = ((i - 1) * GLOSSTABLEUNITSINTERVAL) + (diffMeasured * (GLOSSTABLEUNITSINTERVAL / diffGlossCorrection));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chains the correction-to-AN inverse with the AN-to-DataColor scaling, including its
        /// clamp to 0–100.
        /// </summary>
        public void GetDataColorGlossFromANGlossCorrection(double ANGlossCorrection, ref double DCGlossUnits)
        {
            double ANGlossUnits = 0;
            GetANGlossFromANGlossCorrection(ANGlossCorrection, ref ANGlossUnits);
            GetDataColorGlossFromANGloss(ANGlossUnits, ref DCGlossUnits);
        }

        /// <summary>
        /// Gloss is taken from the Y difference between the two spectra, each weighted with the
        /// current tables.
        /// </summary>
        public void GetDataColorSCESCIGloss(double[] reflectionSCI, double[] reflectionSCE, ref double DataColorGlossUnits)
        {
            double[] xyzSCI = new double[3];
            GetXYZFromReflections(reflectionSCI, ref xyzSCI);

            double[] xyzSCE = new double[3];
            GetXYZFromReflections(reflectionSCE, ref xyzSCE);

            double deltaY = xyzSCI[1] - xyzSCE[1];

            GetDataColorSCESCIGloss(deltaY, ref DataColorGlossUnits);
        }

        /// <summary>
        /// Linear interpolation of gloss units over the dY column of _AN_DCIDCEGloss, then clamping
        /// to 0–75. Example: dY = 2.0 lies between 1.68 and 2.89 and gives 39.7 − 20.5 × 0.89/1.21
        /// ≈ 24.6.
        /// </summary>
        public void GetDataColorSCESCIGloss(double deltaY, ref double DataColorGlossUnits)
        {
            double DCGloss = 0;
            // Length/2 is the row count of the two-column table. The search stops at the first row
            // whose dY exceeds the input, and the last row's 999 ends it for any ordinary dY.
            for (int i = 0; i < _AN_DCIDCEGloss.Length/2; i++)
            {
                if (deltaY < _AN_DCIDCEGloss[i + 1, 1])
                {
                    // Values below the first step extrapolate down from row 1, so negative dY
                    // gives negative gloss, which the clamp raises to 0.
                    DCGloss = _AN_DCIDCEGloss[i + 1, 0] - (_AN_DCIDCEGloss[i + 1, 0] - _AN_DCIDCEGloss[i, 0]) * (_AN_DCIDCEGloss[i + 1, 1] - deltaY) / (_AN_DCIDCEGloss[i + 1, 1] - _AN_DCIDCEGloss[i, 1]);
                    break;
                }
            }
            DataColorGlossUnits = Math.Max(0.0, Math.Min(_maxDataColorGlossUnits, DCGloss));
        }

        /// <summary>
        /// Reverse interpolation from gloss units to dY over the same table. Gloss at or above 86.3
        /// keeps the default from the second-to-last row, 4.81. Example: 24.6 units gives about
        /// 2.0.
        /// </summary>
        private void GetdYFromDataColorGlossUnits(double dataColorGlossUnits, ref double dY)
        {
            // The second-to-last row is the last one with a real dY; the last row only marks the
            // end for the forward search.
            double newdY = _AN_DCIDCEGloss[_AN_DCIDCEGloss.GetLength(0) - 2, 1];
            for (int i = 0; i < _AN_DCIDCEGloss.GetLength(0) - 1; i++)
            {
                if (dataColorGlossUnits < _AN_DCIDCEGloss[i + 1, 0])
                {
                    newdY = _AN_DCIDCEGloss[i + 1, 1] - (_AN_DCIDCEGloss[i + 1, 1] - _AN_DCIDCEGloss[i, 1]) * (_AN_DCIDCEGloss[i + 1, 0] - dataColorGlossUnits) / (_AN_DCIDCEGloss[i + 1, 0] - _AN_DCIDCEGloss[i, 0]);
                    break;
                }
            }
            // Negative interpolated dY is raised to 0.
            dY = Math.Max(0.0, newdY);
        }

        /// <summary>
        /// Piecewise Gloss2014 curve of dY: 0 at or below −0.3, a line up to 1.0, two cubics up to
        /// 4.414, and 100 above. The pieces meet: dY = 1 gives 10.65 from both the line and the
        /// first cubic.
        /// </summary>
        public void GetGloss2014(double dY, ref double gloss2014)
        {
            double gloss;
            if (dY <= -0.3)
            {
                gloss = 0;
            }
            else if (dY <= 1.0)
            {
                // At dY = −0.3 this gives about −0.01, close to the 0 of the branch below.
                gloss = 8.2 * dY + 2.45;
            }
            else if (dY <= 3.247)
            {
                double dY2 = dY * dY;
                // First cubic. Worked check: dY = 3.247 gives about 59.7, where the second cubic
                // takes over.
                gloss = 5.23 * dY2 * dY - 24.86 * dY2 + 50.07 * dY - 19.79;
            }
            else if (dY <= 4.414)
            {
                double dY2 = dY * dY;
                // Second cubic. At 3.247 it also gives about 59.7, and at 4.414 it gives close to
                // 100.
                gloss = 69.17 * dY2 * dY - 823.9 * dY2 + 3278.11 * dY - 4265.83;
            }
            else
            {
                gloss = 100;
            }
            gloss2014 = gloss;
        }

        /// <summary>
        /// Polynomial in ln(gloss + 1), clamped at 0. Example: gloss 0 gives 0, and gloss e − 1 (ln
        /// = 1) gives −1.14 + 1.668 − 0.451 + 0.038 ≈ 0.115.
        /// </summary>
        public void GetGlossCorrectionUsingGloss2014(double gloss2014, ref double glossCorrection)
        {
            double lnGloss = Math.Log(gloss2014 + 1.0);
            double lnGloss2 = lnGloss * lnGloss;
            glossCorrection = Math.Max(0.0, -1.14 * lnGloss + 1.668 * lnGloss2 - 0.451 * lnGloss2 * lnGloss + 0.038 * lnGloss2 * lnGloss2);
        }

        /// <summary>
        /// DataColor gloss goes to dY through the table inverse, then to Gloss2014 through the
        /// piecewise curve.
        /// </summary>
        public void GetGloss2014FromDataColorGloss(double DCGlossUnits, ref double gloss2014Units)
        {
            double dY = 0;
            GetdYFromDataColorGlossUnits(DCGlossUnits, ref dY);
            double gloss2014 = 0;
            GetGloss2014(dY, ref gloss2014);
            gloss2014Units = gloss2014;
        }

        /// <summary>
        /// Reverse chain: Gloss2014 goes to dY through the cubic inverses, then to DataColor gloss
        /// through the table, including its 0–75 clamp.
        /// </summary>
        public void GetDataColorGlossFromGloss2014(double gloss2014Units, ref double dataColorGloss)
        {
            double dY = 0;
            GetdYFromGloss2014(gloss2014Units, ref dY);
            double DCGloss = 0;
            GetDataColorSCESCIGloss(dY, ref DCGloss);
            dataColorGloss = DCGloss;
        }

        /// <summary>
        /// Inverts GetGloss2014 piece by piece, using the same breakpoints 10.65, 59.7 and 100 that
        /// the forward curve produces at dY 1.0 and 3.247.
        /// </summary>
        private void GetdYFromGloss2014(double gloss2014Units, ref double dY)
        {
            if (gloss2014Units <= 0)
            {
                dY = GLOSS2014_0_dY;
            }
            else if (gloss2014Units <= 10.65)
            {
                dY = GLOSS2014_0000_1065_alpha * gloss2014Units + GLOSS2014_0000_1065_beta;
            }
            else if (gloss2014Units <= 59.7)
            {
                // The cubic pieces are inverted in closed form from the precomputed coefficients
                // for the segment.
                double term1 = CalculatedYtoGloss2014Term1(GLOSS2014_1065_5970_alphaalpha, GLOSS2014_1065_5970_betabeta, GLOSS2014_1065_5970_alphabeta2, GLOSS2014_1065_5970_eta, gloss2014Units);
                double term2 = CalculatedYtoGloss2014Term2(GLOSS2014_1065_5970_alpha, GLOSS2014_1065_5970_beta, gloss2014Units);
                dY = CalculatedYtoGloss2014(term1, term2, GLOSS2014_1065_5970_gamma);
            }
            else if (gloss2014Units <= 100)
            {
                double term1 = CalculatedYtoGloss2014Term1(GLOSS2014_5970_10000_alphaalpha, GLOSS2014_5970_10000_betabeta, GLOSS2014_5970_10000_alphabeta2, GLOSS2014_5970_10000_eta, gloss2014Units);
                double term2 = CalculatedYtoGloss2014Term2(GLOSS2014_5970_10000_alpha, GLOSS2014_5970_10000_beta, gloss2014Units);
                dY = CalculatedYtoGloss2014(term1, term2, GLOSS2014_5970_10000_gamma);
            }
            else
            {
                dY = GLOSS2014_100_dY;
            }
        }

        /// <summary>
        /// Sum of two cube roots plus gamma. Math.Pow returns NaN for a negative base with a
        /// fractional exponent, so each root is taken of the absolute value and given back its
        /// sign.
        /// </summary>
        private double CalculatedYtoGloss2014(double term1, double term2, double gamma)
        {
            double signSum = Math.Sign(term2 + term1);
            double signDiff = Math.Sign(term2 - term1);
            return signSum * Math.Pow(Math.Abs(term2 + term1), ONETHIRD) + signDiff * Math.Pow(Math.Abs(term2 - term1), ONETHIRD) + gamma;
        }

        /// <summary>
        /// The radicand equals (αg + β)² + η, the square of Term2 plus eta, so it stays
        /// non-negative whenever eta is non-negative.
        /// </summary>
        private double CalculatedYtoGloss2014Term1(double alphaalpha, double betabeta, double alphabeta2, double eta, double gloss2014Units)
        {
            return Math.Sqrt(alphaalpha * gloss2014Units * gloss2014Units + alphabeta2 * gloss2014Units + betabeta + eta);
        }

        /// <summary>
        /// Linear part αg + β, shared by both cube-root arguments.
        /// </summary>
        private double CalculatedYtoGloss2014Term2(double alpha, double beta, double gloss2014Units)
        {
            return alpha * gloss2014Units + beta;
        }

        /// <summary>
        /// Pairs of DataColor gloss units (column 0) and SCI−SCE Y difference (column 1), both
        /// rising with the row. The last two rows share 86.3, so every dY above 4.81 maps to 86.3
        /// before clamping.
        /// </summary>
        private static readonly double[,] _AN_DCIDCEGloss = {   { 0, 0.00 },
                                                                { 4.40, 0.41 },
                                                                { 11.0, 1.17 },
                                                                { 19.2, 1.68 },
                                                                { 39.7, 2.89 },
                                                                { 48.5, 3.26 },
                                                                { 58.6, 3.56 },
                                                                { 78.4, 4.76 },
                                                                { 86.3, 4.81 },
                                                                { 86.3, 999 }
                                                             };

        /// <summary>
        /// Factor between DataColor and AN gloss units, with the clamp limits used by the DataColor
        /// and AN conversions.
        /// </summary>
        private static readonly double _dataColorGlossUnits2ANGlossUnitsFactor = 1.33;
        private static readonly double _maxDataColorGlossUnits = 75;
        private static readonly double _maxJaltaVanGlossUnits = 100;

        /// <summary>
        /// Row i holds the correction for i × 0.5 AN gloss units in column 1, and only column 1 is
        /// read. Both lookups rely on the values rising with the row.
        /// </summary>
        private static readonly double[,] _JaltaVanGlossCorrectionTable = {    // ANGlossUnits => ANGlossCorrectionFactor
                                                                                { 0, 0 },
                                                                                { 0, 0.0047 },
                                                                                { 0, 0.008626 },
                                                                                { 0, 0.011905 },
                                                                                { 0, 0.014644 },
                                                                                { 0, 0.016932 },
                                                                                { 0, 0.018843 },
                                                                                { 0, 0.020439 },
                                                                                { 0, 0.021772 },
                                                                                { 0, 0.022886 },
                                                                                { 0, 0.023816 },
                                                                                { 0, 0.024593 },
                                                                                { 0, 0.025242 },
                                                                                { 0, 0.025784 },
                                                                                { 0, 0.026236 },
                                                                                { 0, 0.026614 },
                                                                                { 0, 0.02693 },
                                                                                { 0, 0.027194 },
                                                                                { 0, 0.027415 },
                                                                                { 0, 0.027599 },
                                                                                { 0, 0.027752 },
                                                                                { 0, 0.027881 },
                                                                                { 0, 0.027988 },
                                                                                { 0, 0.028078 },
                                                                                { 0, 0.028153 },
                                                                                { 0, 0.028215 },
                                                                                { 0, 0.028267 },
                                                                                { 0, 0.028542 },
                                                                                { 0, 0.028551 },
                                                                                { 0, 0.028561 },
                                                                                { 0, 0.02857 },
                                                                                { 0, 0.02858 },
                                                                                { 0, 0.028589 },
                                                                                { 0, 0.028599 },
                                                                                { 0, 0.028608 },
                                                                                { 0, 0.028618 },
                                                                                { 0, 0.028627 },
                                                                                { 0, 0.028637 },
                                                                                { 0, 0.028646 },
                                                                                { 0, 0.028656 },
                                                                                { 0, 0.028665 },
                                                                                { 0, 0.028675 },
                                                                                { 0, 0.028684 },
                                                                                { 0, 0.028694 },
                                                                                { 0, 0.028703 },
                                                                                { 0, 0.028713 },
                                                                                { 0, 0.028722 },
                                                                                { 0, 0.028732 },
                                                                                { 0, 0.028741 },
                                                                                { 0, 0.028751 },
                                                                                { 0, 0.02876 },
                                                                                { 0, 0.02877 },
                                                                                { 0, 0.028779 },
                                                                                { 0, 0.028789 },
                                                                                { 0, 0.028798 },
                                                                                { 0, 0.028808 },
                                                                                { 0, 0.028817 },
                                                                                { 0, 0.028827 },
                                                                                { 0, 0.028836 },
                                                                                { 0, 0.028846 },
                                                                                { 0, 0.028855 },
                                                                                { 0, 0.028865 },
                                                                                { 0, 0.028874 },
                                                                                { 0, 0.028884 },
                                                                                { 0, 0.028893 },
                                                                                { 0, 0.028903 },
                                                                                { 0, 0.028912 },
                                                                                { 0, 0.028922 },
                                                                                { 0, 0.028931 },
                                                                                { 0, 0.028941 },
                                                                                { 0, 0.02895 },
                                                                                { 0, 0.02896 },
                                                                                { 0, 0.028969 },
                                                                                { 0, 0.028979 },
                                                                                { 0, 0.028988 },
                                                                                { 0, 0.028998 },
                                                                                { 0, 0.029007 },
                                                                                { 0, 0.029017 },
                                                                                { 0, 0.029026 },
                                                                                { 0, 0.029036 },
                                                                                { 0, 0.029045 },
                                                                                { 0, 0.029055 },
                                                                                { 0, 0.029064 },
                                                                                { 0, 0.029074 },
                                                                                { 0, 0.029083 },
                                                                                { 0, 0.029093 },
                                                                                { 0, 0.029102 },
                                                                                { 0, 0.029112 },
                                                                                { 0, 0.029121 },
                                                                                { 0, 0.029131 },
                                                                                { 0, 0.02914 },
                                                                                { 0, 0.02915 },
                                                                                { 0, 0.029159 },
                                                                                { 0, 0.029169 },
                                                                                { 0, 0.029178 },
                                                                                { 0, 0.029188 },
                                                                                { 0, 0.029197 },
                                                                                { 0, 0.029207 },
                                                                                { 0, 0.029216 },
                                                                                { 0, 0.029226 },
                                                                                { 0, 0.029235 },
                                                                                { 0, 0.029245 },
                                                                                { 0, 0.029254 },
                                                                                { 0, 0.029264 },
                                                                                { 0, 0.029273 },
                                                                                { 0, 0.029283 },
                                                                                { 0, 0.029292 },
                                                                                { 0, 0.029302 },
                                                                                { 0, 0.029311 },
                                                                                { 0, 0.029321 },
                                                                                { 0, 0.02933 },
                                                                                { 0, 0.02934 },
                                                                                { 0, 0.029349 },
                                                                                { 0, 0.029359 },
                                                                                { 0, 0.029368 },
                                                                                { 0, 0.029378 },
                                                                                { 0, 0.029387 },
                                                                                { 0, 0.029397 },
                                                                                { 0, 0.029406 },
                                                                                { 0, 0.029416 },
                                                                                { 0, 0.029425 },
                                                                                { 0, 0.029435 },
                                                                                { 0, 0.029444 },
                                                                                { 0, 0.029454 },
                                                                                { 0, 0.029463 },
                                                                                { 0, 0.029473 },
                                                                                { 0, 0.029482 },
                                                                                { 0, 0.029492 },
                                                                                { 0, 0.029501 },
                                                                                { 0, 0.029511 },
                                                                                { 0, 0.02952 },
                                                                                { 0, 0.02953 },
                                                                                { 0, 0.029539 },
                                                                                { 0, 0.029549 },
                                                                                { 0, 0.029558 },
                                                                                { 0, 0.029568 },
                                                                                { 0, 0.029577 },
                                                                                { 0, 0.029587 },
                                                                                { 0, 0.029596 },
                                                                                { 0, 0.029606 },
                                                                                { 0, 0.029615 },
                                                                                { 0, 0.029625 },
                                                                                { 0, 0.029634 },
                                                                                { 0, 0.029644 },
                                                                                { 0, 0.029653 },
                                                                                { 0, 0.029663 },
                                                                                { 0, 0.029672 },
                                                                                { 0, 0.029682 },
                                                                                { 0, 0.029691 },
                                                                                { 0, 0.029701 },
                                                                                { 0, 0.02971 },
                                                                                { 0, 0.02972 },
                                                                                { 0, 0.029729 },
                                                                                { 0, 0.029739 },
                                                                                { 0, 0.029748 },
                                                                                { 0, 0.029758 },
                                                                                { 0, 0.029767 },
                                                                                { 0, 0.029777 },
                                                                                { 0, 0.029786 },
                                                                                { 0, 0.029796 },
                                                                                { 0, 0.029805 },
                                                                                { 0, 0.029815 },
                                                                                { 0, 0.029824 },
                                                                                { 0, 0.029834 },
                                                                                { 0, 0.029843 },
                                                                                { 0, 0.029853 },
                                                                                { 0, 0.029862 },
                                                                                { 0, 0.029872 },
                                                                                { 0, 0.029881 },
                                                                                { 0, 0.029891 },
                                                                                { 0, 0.0299 },
                                                                                { 0, 0.02991 },
                                                                                { 0, 0.029919 },
                                                                                { 0, 0.029929 },
                                                                                { 0, 0.029938 },
                                                                                { 0, 0.029948 },
                                                                                { 0, 0.029955 },
                                                                                { 0, 0.030125 },
                                                                                { 0, 0.030296 },
                                                                                { 0, 0.030466 },
                                                                                { 0, 0.030636 },
                                                                                { 0, 0.030806 },
                                                                                { 0, 0.030976 },
                                                                                { 0, 0.031147 },
                                                                                { 0, 0.031317 },
                                                                                { 0, 0.031487 },
                                                                                { 0, 0.031657 },
                                                                                { 0, 0.031827 },
                                                                                { 0, 0.031998 },
                                                                                { 0, 0.032168 },
                                                                                { 0, 0.032338 },
                                                                                { 0, 0.032508 },
                                                                                { 0, 0.032678 },
                                                                                { 0, 0.032849 },
                                                                                { 0, 0.033019 },
                                                                                { 0, 0.033189 },
                                                                                { 0, 0.033359 },
                                                                                { 0, 0.033529 },
                                                                                { 0, 0.0337 },
                                                                                { 0, 0.03387 },
                                                                                { 0, 0.03404 } 
                                                                            };
        #endregion

        #region Version Retrieval
        /// <summary>
        /// Reports the version of the assembly containing this class, taken from its assembly name.
        /// </summary>
        public static string LibraryVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Forwards to WeightTableProvider for the list of weight tables it can provide.
        /// </summary>
        public static string[] GetAvailableWeighttables()
        {
            return WeightTableProvider.AvailableWeightTables();
        }

        #endregion
    }
}
