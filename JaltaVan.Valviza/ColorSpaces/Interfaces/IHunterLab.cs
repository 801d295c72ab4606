/*
 * Hunter color given as settable L, a and b.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IHunterLab : IColorSpace
    {
        double L { get; set; }

        double a { get; set; }

        double b { get; set; }
    }
}
