/*
 * CieL, CieC and Cieh are settable, plus a separate read-only Chroma.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface ILCh : IColorSpace
    {
        double CieL { get; set; }

        double CieC { get; set; }

        double Cieh { get; set; }

        double Chroma { get; }
    }
}
