/*
 * Contract for ACC external text, its validation, and factors by hco.
 */
namespace JaltaVan.Valviza.ColorSpaces.Basics.Interfaces
{
    public interface IACCBasics
    {
        string GetExternalACC(ACC acc);
        bool ValidateExternalACC(string acc);
        ACCFactors GetACCFactors(int hco);
    }
}
