using JaltaVan.Valviza.ColorSpaces.RGBMatrices;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters.Interfaces
{
    /// <summary>
    /// The defaults, D65 and the 10-degree observer, match those of the Lab, Luv and XYZ
    /// converters. The curve's own Offset, Step and Count decide which wavelengths enter the sums.
    /// </summary>
    public interface IReflectionCurveConverter
    {
        /// <summary>
        /// Gets the 3 xyz tristimulus values based on the given color ozinh spectral information for Attribute 'Above CIE visible range' default distribution (CIE D65, CIE 1964, 10 degrees). Source; ASTM 308-06
        /// </summary>
        /// <param name="reflectionCurve"></param>
        /// <param name="illuminant"></param>
        /// <param name="observer"></param>
        /// <returns></returns>
        XYZ GetXYZFromReflections(ReflectionCurve reflectionCurve, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree);

        /// <summary>
        /// Only works from 45/0 to d/0, other convert construction to be made 
        /// </summary>
        /// <param name="reflectionCurve"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        ReflectionCurve ConvertGeometry(ReflectionCurve reflectionCurve, Geometry geometry);
    }
}
