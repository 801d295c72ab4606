/*
 * Chromaticity x, y plus luminance Y, all settable.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IxyY : IColorSpace
    {
        double x { get; set; }

        double y { get; set; }

        double Y { get; set; }
    }
}
