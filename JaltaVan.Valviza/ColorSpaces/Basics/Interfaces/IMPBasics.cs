/*
 * Contract for checking whether text is a valid MP string.
 */
namespace JaltaVan.Valviza.ColorSpaces.Basics.Interfaces
{
    public interface IMPBasics
    {
        bool ValidateMP(string mp);
    }
}
