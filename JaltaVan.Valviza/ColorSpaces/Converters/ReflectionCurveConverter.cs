using System;
using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class ReflectionCurveConverter [Regular class]
  /// </summary>
  public class ReflectionCurveConverter : Converter, IReflectionCurveConverter
  {
    /// <summary>
    /// Gets the XYZ from reflections.
    /// </summary>
    /// <param name="reflectionCurve">The reflection curve.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <returns>The XYZ color.</returns>
    public XYZ GetXYZFromReflections(ReflectionCurve reflectionCurve, EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65, EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree)
    {
      return XYZFromReflections(reflectionCurve, illuminant, observer);
    }

    public ReflectionCurve ConvertGeometry(ReflectionCurve reflectionCurve, Geometry geometry)
    {
      return _ConvertGeometry(reflectionCurve, geometry);
    }


    /// <summary>
    /// XYZs from Reflections.
    /// </summary>
    /// <param name="reflectionCurve">The reflection curve.</param>
    /// <param name="illuminant">The reference illumiant</param>
    /// <param name="observer">The observer</param>
    /// <returns>The XYZ color.</returns>
    internal static XYZ XYZFromReflections(
        ReflectionCurve reflectionCurve,
        EnumTypes.Illuminants illuminant = EnumTypes.Illuminants.D65,
        EnumTypes.Observers observer = EnumTypes.Observers.CIE10degree)
    {
      if (reflectionCurve == null)
        return null;

      WeightTableKey weightTableKey = new WeightTableKey(reflectionCurve.Geometry, illuminant, observer);
      // The indexer throws KeyNotFoundException when no table exists for this geometry, illuminant
      // and observer.
      WeightTable weightTable = WeightTableProvider.WeightTables[weightTableKey];

      return XYZFromReflections(reflectionCurve, weightTable);
    }


    /// <summary>
    /// Converts to XYZ from Reflections.
    /// </summary>
    /// <param name="reflectionCurve">The Reflections.</param>
    /// <param name="weightTable">The weight table</param>
    /// <returns>The XYZ color.</returns>
    /// <exception cref="System.ApplicationException">
    /// Geometry of the reflection does not match the Geometry of the weight table!
    /// </exception>
    internal static XYZ XYZFromReflections(
        ReflectionCurve reflectionCurve,
        WeightTable weightTable)
    {
      if (reflectionCurve == null)
        return null;

      // Weights line up with the reflections by index only when both share the same geometry.
      if (reflectionCurve.Geometry != weightTable.Geometry)
        throw new ApplicationException("Geometry of the reflection does not match the Geometry of the weight table!");

      // Calculate XYZ
      XYZ ret = new XYZ { X = 0.0, Y = 0.0, Z = 0.0 };
      // Each tristimulus value is the sum of weight times reflection over all wavelengths.
      for (int i = 0; i < reflectionCurve.Reflections.Count; i++)
      {
        ret.X += weightTable.Weights[i].XValue * reflectionCurve.Reflections[i].Value;
        ret.Y += weightTable.Weights[i].YValue * reflectionCurve.Reflections[i].Value;
        ret.Z += weightTable.Weights[i].ZValue * reflectionCurve.Reflections[i].Value;
      }

      return ret;
    }



    /// <summary>
    /// Offset, step and count: 400-700 nm, 380-730 nm and 360-750 nm at 10 nm.
    /// </summary>
    private static readonly Geometry SupportedSourceGeometry1 = new Geometry(400, 10, 31);
    private static readonly Geometry SupportedSourceGeometry2 = new Geometry(380, 10, 36);
    private static readonly Geometry SupportedSourceGeometry3 = new Geometry(360, 10, 40);
    /// <summary>
    /// 400-700 nm at 20 nm, the only target geometry.
    /// </summary>
    private static readonly Geometry SupportedTargedGeometry = new Geometry(400, 20, 16);

    internal static ReflectionCurve _ConvertGeometry(ReflectionCurve reflectionCurve, Geometry targetGeometry)
    {
      // shortcut
      if (reflectionCurve.Geometry == targetGeometry)
       return reflectionCurve;

      // target geometry supported 
      if (targetGeometry != SupportedTargedGeometry)
        throw new ArgumentException("Target geometry not supported.");

      // The result is a new curve, while a matching geometry returns the same instance.
      return new ReflectionCurve(ConvertTo16(reflectionCurve), 400, 20);
    }

    /// <summary>
    /// Converts the passed reflectioncurve to x 16.
    /// </summary>
    /// <param name="reflectionCurve">The reflection curve.</param>
    /// <returns>System.Double[].</returns>
    /// <exception cref="System.ArgumentException">Source geometry not supported.</exception>
    internal static double[] ConvertTo16(ReflectionCurve reflectionCurve)
    {
      double[] returnReflections;

      if (reflectionCurve.Geometry == SupportedSourceGeometry1)
        returnReflections = Convert31To16(reflectionCurve.Ordinals);
      else if (reflectionCurve.Geometry == SupportedSourceGeometry2)
        returnReflections = Convert36To16(reflectionCurve.Ordinals);
      else if (reflectionCurve.Geometry == SupportedSourceGeometry3)
        returnReflections = Convert40To16(reflectionCurve.Ordinals);
      else
        throw new ArgumentException("Source geometry not supported.");

      return returnReflections;
    }

    /// <summary>
    /// Converts the passed reflections from 31 to 16.
    /// </summary>
    /// <param name="reflections31">The reflections31.</param>
    /// <returns>System.Double[].</returns>
    private static double[] Convert31To16(double[] reflections31)
    {
      double[] reflections16 = new double[16];
      // Point i (400 + 20i nm) is source point 2i. Its neighbours each weigh 0.25 and it weighs
      // 0.5. For example, 420 nm uses 410, 420 and 430.
      for (int index = 1; index < 15; index++)
      {
        reflections16[index] =
            reflections31[index * 2 - 1] * 0.25 +
            reflections31[index * 2] * 0.5 +
            reflections31[index * 2 + 1] * 0.25;
      }

      // The end points have only one neighbour inside the range, so they use 0.75 and 0.25.
      reflections16[0] = reflections31[0] * 0.75 + reflections31[1] * 0.25;
      reflections16[15] = reflections31[30] * 0.75 + reflections31[29] * 0.25;

      return reflections16;
    }

    /// <summary>
    /// Converts the passed reflections from 36 to 16.
    /// </summary>
    /// <param name="reflections36">The reflections36.</param>
    /// <returns>System.Double[].</returns>
    private static double[] Convert36To16(double[] reflections36)
    {
      double[] reflections16 = new double[16];
      for (int index = 0; index < 16; index++)
      {
        // This source starts at 380 nm, so 400 + 20i nm is index 2i + 2. The last point uses 710,
        // 720 and 730 nm.
        reflections16[index] =
            reflections36[index * 2 + 1] * 0.25 +
            reflections36[index * 2 + 2] * 0.50 +
            reflections36[index * 2 + 3] * 0.25;
      }

      return reflections16;
    }

    /// <summary>
    /// Converts the passed reflections from 40 to 16.
    /// </summary>
    /// <param name="reflections40">The reflections40.</param>
    /// <returns>System.Double[].</returns>
    private static double[] Convert40To16(double[] reflections40)
    {
      double[] reflections36 = new double[36];
      // Source indices 2 to 37 keep 380-730 nm, dropping 360, 370, 740 and 750 nm.
      for (int index = 2; index < 38; index++)
      {
        reflections36[index - 2] = reflections40[index];
      }

      return Convert36To16(reflections36);
    }
  }
}
