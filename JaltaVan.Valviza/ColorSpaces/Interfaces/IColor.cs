/*
 * Exposes a single color through read-only properties, one per supported color space, including
 * its reflection curve and master palette.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IColor
    {
        ACC ACC { get; }

        ADCS ADCS { get; }

        ARGB ARGB { get; }

        CMY CMY { get; }

        CMYK CMYK { get; }

        HunterLab HunterLab { get; }

        HSL HSL { get; }

        Lab Lab { get; }

        LCh LCh { get; }

        Luv Luv { get; }

        MasterPalette MasterPalette { get; }

        ReflectionCurve ReflectionCurve { get; }

        RGB RGB { get; }

        xyY xyY { get; }

        XYZ XYZ { get; }
    }
}
