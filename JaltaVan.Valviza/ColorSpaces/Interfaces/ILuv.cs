/*
 * CIE Luv color given as settable CieL, Cieu, Ciev.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface ILuv : IColorSpace
    {
        double CieL { get; set; }

        double Cieu { get; set; }

        double Ciev { get; set; }
    }
}
