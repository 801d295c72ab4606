using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Mirrors ILabConverter and ILuvConverter. Lab and Luv each have an illuminant-and-observer
    /// overload with the same defaults and a WhitePoint overload; a round trip uses one white point
    /// only when both directions get the same illuminant, observer, offset, step and count. The
    /// defaults span 400 to 700 nm in 16 positions 20 nm apart. RGB takes a matrix enum, EASYRGB_2
    /// by default, or an RGBCalculationModel. Hunter Lab and xyY take no white point or grid.
    /// </summary>
    public interface IXYZConverter
    {
		/// <summary>
		/// Convert XYZ to HunterLab
		/// </summary>
		/// <param name="xyz"></param>
		/// <returns></returns>
		HunterLab GetHunterFromXYZ(XYZ xyz);

		/// <summary>
		/// Convert XYZ to Lab, based on chosen EnumTypes.Illuminants and EnumTypes.Observers
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="illuminant"></param>
		/// <param name="observer"></param>
		/// <param name="offset">Start of the volumeFractions array</param>
		/// <param name="step">Stepsize nanometers in the volumeFractions array</param>
		/// <param name="count">Number of positions in the volumeFractions array</param>
		/// <returns></returns>
		Lab GetLabFromXYZ(XYZ xyz, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16);

		/// <summary>
		/// Convert XYZ to Lab, based on given custom WhitePoint
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="whitePoint"></param>
		/// <returns></returns>
		Lab GetLabFromXYZ(XYZ xyz, WhitePoint whitePoint);

		/// <summary>
		/// Convert XYZ to Luv, based on chosen EnumTypes.Illuminants and EnumTypes.Observers 
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="illuminant"></param>
		/// <param name="observer"></param>
		/// <param name="offset">Start of the volumeFractions array</param>
		/// <param name="step">Stepsize nanometers in the volumeFractions array</param>
		/// <param name="count">Number of positions in the volumeFractions array</param>
		/// <returns></returns>
		Luv GetLuvFromXYZ(XYZ xyz, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16);

		/// <summary>
		/// Convert XYZ to Luv, based on given custom WhitePoint
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="whitePoint"></param>
		/// <returns></returns>
		Luv GetLuvFromXYZ(XYZ xyz, WhitePoint whitePoint);

		/// <summary>
		/// Convert XYZ to RGB, based on given custom RGB matrix
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="rgbCalculationMatrix"></param>
		/// <returns></returns>
		RGB GetRGBFromXYZ(XYZ xyz, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2);

		/// <summary>
		/// Convert XYZ to RGB, based on given RGB calculation model
		/// </summary>
		/// <param name="xyz"></param>
		/// <param name="rgbCalculationModel"></param>
		/// <returns></returns>
		RGB GetRGBFromXYZ(XYZ xyz, RGBCalculationModel rgbCalculationModel);

		/// <summary>
		/// Convert XYZ to x,y,Y
		/// </summary>
		/// <param name="xyz"></param>
		/// <returns></returns>
		xyY GetxyYFromXYZ(XYZ xyz);
	}
}
