/*
 * ACC color as three integers plus read-only external text.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IACC : IColorSpace
    {
        int ACC1 { get; set; }
        int ACC2 { get; set; }
        int ACC3 { get; set; }
        string External { get; }
    }
}
