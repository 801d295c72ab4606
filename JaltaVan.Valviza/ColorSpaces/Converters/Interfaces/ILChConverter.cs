namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// LCh reaches XYZ and RGB only through Lab via GetLabFromLCh.
    /// </summary>
    public interface ILChConverter
    {
		/// <summary>
		/// Convert LCh to Lab
		/// </summary>
		/// <param name="LCh"></param>
		/// <returns></returns>
		Lab GetLabFromLCh(LCh LCh);

		/// <summary>
		/// Convert LCh to ADCS
		/// </summary>
		/// <param name="lch"></param>
		/// <returns></returns>
		ADCS GetADCSFromLCh(LCh lch);
    }
}
