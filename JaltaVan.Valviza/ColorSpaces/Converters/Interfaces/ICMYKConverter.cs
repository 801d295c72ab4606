namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Only conversion out of CMYK; further targets go through ICMYConverter.
    /// </summary>
    public interface ICMYKConverter
    {
		/// <summary>
		/// Convert CMYK to CMY
		/// </summary>
		/// <param name="cmyk"></param>
		/// <returns></returns>
		CMY GetCMYFromCMYK(CMYK cmyk);
    }
}
