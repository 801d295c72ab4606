using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Luv converts only to XYZ here. Pass the same illuminant, observer, offset, step and count as
    /// GetLuvFromXYZ so both directions use one white point.
    /// </summary>
    public interface ILuvConverter
    {
		/// <summary>
		/// Convert Luv to XYZ, based on chosen EnumTypes.Illuminants and EnumTypes.Observers
		/// </summary>
		/// <param name="luv"></param>
		/// <param name="illuminant"></param>
		/// <param name="observer"></param>
		/// <param name="offset">Start of the volumeFractions array</param>
		/// <param name="step">Stepsize nanometers in the volumeFractions array</param>
		/// <param name="count">Number of positions in the volumeFractions array</param>
		/// <returns></returns>
		XYZ GetXYZFromLuv(Luv luv, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree, int offset = 400, int step = 20, int count = 16);

		/// <summary>
		/// Convert Luv to XYZ, based on given custom WhitePoint
		/// </summary>
		/// <param name="luv"></param>
		/// <param name="whitePoint"></param>
		/// <returns></returns>
		XYZ GetXYZFromLuv(Luv luv, WhitePoint whitePoint);
    }
}
