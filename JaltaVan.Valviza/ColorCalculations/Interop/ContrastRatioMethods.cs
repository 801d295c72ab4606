/*
 * Lists the contrast ratio methods, numbered zero to three.
 */
namespace JaltaVan.Valviza.ColorCalculations.Interop
{
    public enum ContrastRatioMethods
    {
        ISO = 0,
        CIELAB = 1,
        ASTM = 2,
        SIK = 3
    }
}
