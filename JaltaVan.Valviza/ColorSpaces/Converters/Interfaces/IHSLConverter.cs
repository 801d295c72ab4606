namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// HSL converts only to RGB; IRGBConverter.GetHSLFromRGB is the reverse.
    /// </summary>
    public interface IHSLConverter
    {
		/// <summary>
		/// Convert HSL to RGB
		/// </summary>
		/// <param name="hsl"></param>
		/// <returns></returns>
	    RGB GetRGBFromHSL(HSL hsl);
    }
}
