namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// Hunter Lab converts only to XYZ, and takes no white point.
    /// </summary>
    public interface IHunterLabConverter
    {
		/// <summary>
		/// Convert Hunter Lab to XYZ
		/// </summary>
		/// <param name="hunterLab"></param>
		/// <returns></returns>
		XYZ GetXYZFromHunter(HunterLab hunterLab);
    }
}
