/*
 * Represents one color that can be read in any of the supported color spaces. Initialize stores
 * the given space and, for most inputs, converts it to XYZ, keeping any intermediates such as RGB
 * or Lab on the way. Each property derives its value lazily from XYZ or from another property on
 * first read, then caches it in its field. The weight table's white point and the RGB calculation
 * model are fixed at construction and used by every conversion.
 */
using System;
using JaltaVan.Valviza.ColorSpaces.Converters;
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using JaltaVan.Valviza.ColorSpaces.WeightTables;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
namespace JaltaVan.Valviza.ColorSpaces
{
    public class Color : IColor
    {
        #region private fields
        private ACC _acc;
        private ADCS _adcs;
        private ARGB _argb;
        private CMY _cmy;
        private CMYK _cmyk;
        private HunterLab _hunterLab;
        private HSL _hsl;
        private Lab _lab;
        private LCh _lch;
        private Luv _luv;
        private MasterPalette _masterPalette;
        private ReflectionCurve _reflectionCurve;
        private RGB _rgb;
        private xyY _xyY;
        /// <summary>
        /// This is the hub that the lazy getters for HunterLab, Lab, Luv, RGB and xyY read
        /// directly. All other spaces reach it through those getters.
        /// </summary>
        private XYZ _xyz;
        private WeightTable _weightTable;
        private RGBCalculationModel _rgbCalculationModel;
        #endregion

        #region methods
        /// <summary>
        /// Looks up the RGB model by enum and the weight table by illuminant, observer and
        /// wavelength grid. The defaults 400, 20 and 16 mean wavelengths 400 to 700 in steps of 20,
        /// which is one of the grids ReflectionCurve supports.
        /// </summary>
        public Color(IColorSpace colorSpace, Illuminants illuminant = Illuminants.D65,
            Observers observer = Observers.CIE10degree, int offset = 400, int step = 20, int count = 16, 
            RGBCalculationMatrices rgbCalculationMatrix = RGBCalculationMatrices.EASYRGB_2)
        {
            var rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];
            var weightTable = WeightTableProvider.WeightTables[new WeightTableKey(illuminant, observer, offset, step, count)];
            Initialize(colorSpace, weightTable, rgbCalculationModel);
        }

        /// <summary>
        /// Uses the given weight table as is and only looks up the RGB model by enum.
        /// </summary>
        public Color(IColorSpace colorSpace, WeightTable weightTable, RGBCalculationMatrices rgbCalculationMatrix = RGBCalculationMatrices.EASYRGB_2)
        {
            var rgbCalculationModel = RGBMatrixProvider.RGBMatrices[rgbCalculationMatrix];
            Initialize(colorSpace, weightTable, rgbCalculationModel);
        }

        public Color(IColorSpace colorSpace, WeightTable weightTable, RGBCalculationModel rgbCalculationModel)
        {
            Initialize(colorSpace, weightTable, rgbCalculationModel);
        }

        private void Initialize(IColorSpace colorSpace, WeightTable weightTable, RGBCalculationModel rgbCalculationModel)
        {
            _weightTable = weightTable;
            _rgbCalculationModel = rgbCalculationModel;
            // Each case stores the input in its own field and fills _xyz. Any intermediate it
            // computes is kept too, so a CMYK input also caches CMY and RGB and those getters skip
            // conversion. A type matching no case leaves every color field null.
            switch (colorSpace)
            {
                // ACC and MasterPalette inputs are stored without conversion, so _xyz stays null
                // for them.
                case ACC acc:
                    var acc1 = acc;
                    _acc = acc1;
                    break;
                case ADCS adcs:
                    var adcs1 = adcs;
                    _adcs = adcs1;
                    _lch = ADCSConverter.LChFromADCS(_adcs);
                    _lab = LChConverter.LabFromLCh(_lch);
                    // ADCS, Lab, LCh and Luv inputs need the weight table's white point to reach
                    // XYZ. The same values can therefore give different XYZ under different
                    // tables.
                    _xyz = LabConverter.XYZFromLab(_lab, _weightTable.WhitePoint);
                    break;
                case CMY cmy:
                    var cmy1 = cmy;
                    _cmy = cmy1;
                    _rgb = CMYConverter.RGBFromCMY(_cmy);
                    // CMY, CMYK, HSL, ARGB and RGB inputs all reach XYZ through the RGB
                    // calculation model.
                    _xyz = RGBConverter.XYZFromRGB(_rgb, _rgbCalculationModel);
                    break;
                case CMYK cmyk:
                    var cmyk1 = cmyk;
                    _cmyk = cmyk1;
                    _cmy = CMYKConverter.CMYFromCMYK(_cmyk);
                    _rgb = CMYConverter.RGBFromCMY(_cmy);
                    _xyz = RGBConverter.XYZFromRGB(_rgb, _rgbCalculationModel);
                    break;
                case HunterLab hunterLab:
                    var hunterLab1 = hunterLab;
                    _hunterLab = hunterLab1;
                    _xyz = HunterLabConverter.XYZFromHunter(_hunterLab);
                    break;
                case HSL hsl:
                    var hsl1 = hsl;
                    _hsl = hsl1;
                    _rgb = HSLConverter.RGBFromHSL(_hsl);
                    _xyz = RGBConverter.XYZFromRGB(_rgb, _rgbCalculationModel);
                    break;
                case Lab lab:
                    var lab1 = lab;
                    _lab = lab1;
                    _xyz = LabConverter.XYZFromLab(_lab, _weightTable.WhitePoint);
                    break;
                case LCh lch:
                    var lch1 = lch;
                    _lch = lch1;
                    _lab = LChConverter.LabFromLCh(_lch);
                    _xyz = LabConverter.XYZFromLab(_lab, _weightTable.WhitePoint);
                    break;
                case Luv luv:
                    var luv1 = luv;
                    _luv = luv1;
                    _xyz = LuvConverter.XYZFromLuv(_luv, _weightTable.WhitePoint);
                    break;
                case MasterPalette masterPalette:
                    var masterPalette1 = masterPalette;
                    _masterPalette = masterPalette1;
                    break;
                case ReflectionCurve reflectionCurve:
                    var curve = reflectionCurve;
                    // The curve is converted with the weight table, so both must share their
                    // geometry. A mismatch throws ApplicationException instead of resampling the
                    // curve.
                    if (curve.Geometry != weightTable.Geometry)
                    {
                        throw new ApplicationException("Geometry of the reflection does not match the Geometry of the weight table! (ReflectionRangeConverter not yet implemented)");
                    }
                    _reflectionCurve = curve;
                    _xyz = ReflectionCurveConverter.XYZFromReflections(_reflectionCurve, _weightTable);
                    break;
                // This case must stay above the RGB case. ARGB derives from RGB, so the RGB
                // pattern would also match it, and C# rejects a case already covered by an earlier
                // one. The same ARGB object is cached as _rgb.
                case ARGB argb:
                    var argb1 = argb;
                    _argb = argb1;
                    _rgb = _argb;
                    _xyz = RGBConverter.XYZFromRGB(_rgb, _rgbCalculationModel);
                    break;
                case RGB rgb:
                    var rgb1 = rgb;
                    _rgb = rgb1;
                    _xyz = RGBConverter.XYZFromRGB(_rgb, _rgbCalculationModel);
                    break;
                case xyY xyy:
                    var xyy1 = xyy;
                    _xyY = xyy1;
                    _xyz = xyYConverter.XYZFromxyY(_xyY);
                    break;
                case XYZ xyz:
                    var xyz1 = xyz;
                    _xyz = xyz1;
                    break;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Each getter fills its field once when it is null and then returns the cached object; ACC
        /// is reached through Lab, which comes from XYZ. The setters replace one field without
        /// touching the others, so values set this way can disagree with the rest.
        /// </summary>
        public ACC ACC { get => this._acc ?? (this._acc = LabConverter.ACCFromLab(this.Lab)); protected internal set => this._acc = value; }

        public ADCS ADCS { get => this._adcs ?? (this._adcs = LChConverter.ADCSFromLCh(this.LCh)); protected internal set => this._adcs = value; }

        public ARGB ARGB { get => this._argb ?? (this._argb = RGBConverter.ARGBFromRGB(this.RGB)); protected internal set => this._argb = value; }

        public CMY CMY { get => this._cmy ?? (this._cmy = RGBConverter.CMYFromRGB(this.RGB)); protected internal set => this._cmy = value; }

        /// <summary>
        /// Chains through CMY and RGB, caching each step. For a Color built from Lab, the first
        /// read computes and keeps RGB, then CMY, then CMYK.
        /// </summary>
        public CMYK CMYK { get => this._cmyk ?? (this._cmyk = CMYConverter.CMYKFromCMY(this.CMY)); protected internal set => this._cmyk = value; }

        public HunterLab HunterLab { get => this._hunterLab ?? (this._hunterLab = XYZConverter.HunterFromXYZ(this._xyz)); protected internal set => this._hunterLab = value; }

        public HSL HSL { get => this._hsl ?? (this._hsl = RGBConverter.HSLFromRGB(this.RGB)); protected internal set => this._hsl = value; }

        public Lab Lab { get => this._lab ?? (this._lab = XYZConverter.LabFromXYZ(this._xyz, this._weightTable.WhitePoint)); protected internal set => this._lab = value; }

        public LCh LCh { get => this._lch ?? (this._lch = LabConverter.LChFromLab(this.Lab)); protected internal set => this._lch = value; }

        public Luv Luv { get => this._luv ?? (this._luv = XYZConverter.LuvFromXYZ(this._xyz, this._weightTable.WhitePoint)); protected internal set => this._luv = value; }

        public MasterPalette MasterPalette { get => this._masterPalette ?? (this._masterPalette = LabConverter.MasterPaletteFromLab(this.Lab)); protected internal set => this._masterPalette = value; }

        /// <summary>
        /// Never derived from another space. It is null unless the Color was built from a curve or
        /// this property is set directly.
        /// </summary>
        public ReflectionCurve ReflectionCurve { get => this._reflectionCurve; protected internal set => this._reflectionCurve = value; }

        /// <summary>
        /// For RGB-based inputs, the stored input is returned and this conversion is skipped.
        /// </summary>
        public RGB RGB { get => this._rgb ?? (this._rgb = XYZConverter.RGBFromXYZ(this._xyz, _rgbCalculationModel)); protected internal set => this._rgb = value; }

        public xyY xyY { get => this._xyY ?? (this._xyY = XYZConverter.xyYFromXYZ(this._xyz)); protected internal set => this._xyY = value; }

        /// <summary>
        /// Not lazy: it returns only what Initialize or the setter stored.
        /// </summary>
        public XYZ XYZ { get => this._xyz; protected internal set => this._xyz = value; }

        public WeightTable WeightTable => _weightTable;

        public RGBCalculationModel RGBCalculationModel => _rgbCalculationModel;

        #endregion
    }

}
