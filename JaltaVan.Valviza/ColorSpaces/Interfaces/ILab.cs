/*
 * CIE Lab color given as settable CieL, Ciea, Cieb.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface ILab : IColorSpace
    {
        double CieL { get; set; }

        double Ciea { get; set; }

        double Cieb { get; set; }
    }
}
