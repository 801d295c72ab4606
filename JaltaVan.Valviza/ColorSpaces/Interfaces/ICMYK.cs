/*
 * Color given as settable C, M, Y and K doubles.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface ICMYK : IColorSpace
    {
        double C { get; set; }
        double M { get; set; }
        double Y { get; set; }
        double K { get; set; }
    }
}
