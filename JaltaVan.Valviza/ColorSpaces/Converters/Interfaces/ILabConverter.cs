using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Lab to RGB and Lab to XYZ each come in two forms: one picks the white point from an
    /// illuminant, an observer and a wavelength grid, the other takes a WhitePoint directly. The
    /// defaults (D65, 10-degree observer, offset 400, step 20, count 16) describe a grid from 400
    /// to 700 nm, since 400 + 15 × 20 = 700; changing any one of offset, step or count moves that
    /// range. RGB also needs a predefined matrix, EASYRGB_2 by default, or an RGBCalculationModel.
    /// LCh, ACC and MasterPalette need no white point.
    /// </summary>
    public interface ILabConverter
    {
		/// <summary>
		/// Convert Lab to LCh
		/// </summary>
		/// <param name="lab"></param>
		/// <returns></returns>
		LCh GetLChFromLab(Lab lab);

        /// <summary>
        /// Convert Lab to RGB, based on chosen EnumTypes.Illuminants and EnumTypes.Observers
        /// </summary>
        /// <param name="lab"></param>
        /// <param name="illuminant"></param>
        /// <param name="observer"></param>
        /// <param name="offset">Start of the volumeFractions array</param>
        /// <param name="step">Stepsize nanometers in the volumeFractions array</param>
        /// <param name="count">Number of positions in the volumeFractions array</param>
        /// <param name="rgbCalculationMatrix"></param>
        /// <returns></returns>
        RGB GetRGBFromLAB(Lab lab, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2);

        /// <summary>
        /// Convert Lab to RGB, based on given custom WhitePoint
        /// </summary>
        /// <param name="lab"></param>
        /// <param name="whitePoint"></param>
        /// <param name="rgbCalculationMatrix"></param>
        /// <returns></returns>
        RGB GetRGBFromLAB(Lab lab, WhitePoint whitePoint, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2);

        /// <summary>
        /// Convert Lab to RGB, based on given custom WhitePoint
        /// </summary>
        /// <param name="lab"></param>
        /// <param name="whitePoint"></param>
        /// <param name="rgbCalculationModel"></param>
        /// <returns></returns>
        RGB GetRGBFromLAB(Lab lab, WhitePoint whitePoint, RGBCalculationModel rgbCalculationModel);

		/// <summary>
		/// Convert Lab to XYZ, based on chosen EnumTypes.Illuminants and EnumTypes.Observers
		/// </summary>
		/// <param name="lab"></param>
		/// <param name="illuminant"></param>
		/// <param name="observer"></param>
		/// <param name="offset">Start of the volumeFractions array</param>
		/// <param name="step">Stepsize nanometers in the volumeFractions array</param>
		/// <param name="count">Number of positions in the volumeFractions array</param>
		/// <returns></returns>
		XYZ GetXYZFromLab(Lab lab, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16);

		/// <summary>
		/// Convert Lab to XYZ, based on given custom WhitePoint
		/// </summary>
		/// <param name="lab"></param>
		/// <param name="whitePoint"></param>
		/// <returns></returns>
		XYZ GetXYZFromLab(Lab lab, WhitePoint whitePoint);

		/// <summary>
		/// Convert Lab to ACC
		/// </summary>
		/// <param name="lab"></param>
		/// <returns></returns>
		ACC GetACCFromLab(Lab lab);

		/// <summary>
		/// Convert Lab to MP
		/// </summary>
		/// <param name="lab"></param>
		/// <returns></returns>
		MasterPalette GetMasterPaletteFromLab(Lab lab);
    }
}
