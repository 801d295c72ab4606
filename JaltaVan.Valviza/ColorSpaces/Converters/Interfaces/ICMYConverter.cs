namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// ICMYKConverter offers only CMY, so CMYK reaches RGB through this interface.
    /// </summary>
    public interface ICMYConverter
    {
		/// <summary>
		/// Convert CMY to CMYK
		/// </summary>
		/// <param name="cmy"></param>
		/// <returns></returns>
	    CMYK GetCMYKFromCMY(CMY cmy);

		/// <summary>
		/// Convert CMY to RGB
		/// </summary>
		/// <param name="cmy"></param>
		/// <returns></returns>
	    RGB GetRGBFromCMY(CMY cmy);
    }
}
