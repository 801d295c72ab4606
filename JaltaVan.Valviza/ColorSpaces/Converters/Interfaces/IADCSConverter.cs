/*
 * Contract for converting an ADCS color into its LCh form.
 */
namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    public interface IADCSConverter
    {
        LCh GetLChFromADCS(ADCS adcs);
    }
}
