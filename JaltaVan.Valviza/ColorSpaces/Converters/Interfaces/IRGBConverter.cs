using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using System;

namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Channels are bytes, and ARGB opacity defaults to 255, the top of the byte range. XYZ uses
    /// either a matrix enum, EASYRGB_2 by default as in the Lab and XYZ converters, or an
    /// RGBCalculationModel; match the choice used for the reverse call.
    /// </summary>
    public interface IRGBConverter
    {
		/// <summary>
		/// Convert RGB to CMY
		/// </summary>
		/// <param name="rgb"></param>
		/// <returns></returns>
		CMY GetCMYFromRGB(RGB rgb);

		/// <summary>
		/// Convert RGB to XYZ, based on given custom RGB matrix
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="rgbCalculationMatrix"></param>
		/// <returns></returns>
		XYZ GetXYZFromRGB(RGB rgb, EnumTypes.RGBCalculationMatrices rgbCalculationMatrix = EnumTypes.RGBCalculationMatrices.EASYRGB_2);

		/// <summary>
		/// Convert RGB to XYZ, based on given RGB calculation model
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="rgbCalculationModel"></param>
		/// <returns></returns>
		XYZ GetXYZFromRGB(RGB rgb, RGBCalculationModel rgbCalculationModel);

		/// <summary>
		/// Convert RGB to ARGB
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="opacity"></param>
		/// <returns></returns>
		ARGB GetARGBFromRGB(RGB rgb, Byte opacity = 255);
		
		/// <summary>
		/// Convert RGB to HSL
		/// </summary>
		/// <param name="rgb"></param>
		/// <returns></returns>
		HSL GetHSLFromRGB(RGB rgb);
    }
}
