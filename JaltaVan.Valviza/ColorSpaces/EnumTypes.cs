/*
 * Nested enums select the illuminant, the observer and the RGB matrix. Color imports them with
 * using static and defaults to D65, CIE10degree and EASYRGB_2.
 */
namespace JaltaVan.Valviza.ColorSpaces
{
    public class EnumTypes
    {
        public enum Illuminants
        {
            D65, A, TL84, CWF, D50
        };

        public enum Observers
        {
            CIE2degree, CIE10degree, CIE2degreeSVO, CIE10degreeSVO
        };

        public enum RGBCalculationMatrices
        {
            TCC, EasyRGB_1, EASYRGB_2, TU_Delft, P_Bourke, Vishnevsky
        };
    }
}
