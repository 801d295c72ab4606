/*
 * Color given as settable H, S and L doubles.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IHSL : IColorSpace
    {
        double H { get; set; }

        double S { get; set; }

        double L { get; set; }
    }
}
