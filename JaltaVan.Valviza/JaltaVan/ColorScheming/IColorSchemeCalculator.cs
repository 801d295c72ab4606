/*
 * Contract for deriving colors from one input color: either the combined six-color result or each
 * two-color scheme separately.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.ColorScheming
{
    public interface IColorSchemeCalculator
    {
        (IColor, IColor, IColor, IColor, IColor, IColor) CalculateSchemedColors(IColor color);
        (IColor, IColor) CalculateNeutralSchemeColors(IColor color);
        (IColor, IColor) CalculateTonalSchemeColors(IColor color);
        (IColor, IColor) CalculateDesignerSchemeColors(IColor color);
    }
}
