namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Only conversion out of xyY; IXYZConverter.GetxyYFromXYZ is the reverse.
    /// </summary>
    public interface IxyYConverter
    {
		/// <summary>
		/// Convert x,y,Y to XYZ
		/// </summary>
		/// <param name="xyY"></param>
		/// <returns></returns>
		XYZ GetXYZFromxyY(xyY xyY);
    }
}
