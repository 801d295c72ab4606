/*
 * Internal contract for a color given by depth, chroma and hue.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    internal interface IADCS : IColorSpace
    {
        double Depth { get; set; }

        double Chroma { get; set; }

        double Hue { get; set; }
    }
}
