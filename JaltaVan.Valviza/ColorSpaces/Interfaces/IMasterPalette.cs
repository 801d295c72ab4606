/*
 * Four integer parts of a master-palette value, plus its read-only formatted text.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IMasterPalette : IColorSpace
    {
        int MP1 { get; set; }

        int MP2 { get; set; }

        int MP3 { get; set; }

        int MP4 { get; set; }

        string Formatted { get; }
    }
}
