/*
 * Color given as settable C, M and Y doubles.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface ICMY : IColorSpace
    {
        double C { get; set; }

        double M { get; set; }

        double Y { get; set; }
    }
}
