/*
 * Three byte channels plus a read-only hex string.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IRGB : IColorSpace
    {
        byte Red { get; set; }
        byte Green { get; set; }
        byte Blue { get; set; }
        string Hex { get; }
    }
}
