using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert Hunter Lab to other ColorSpaces
  /// </summary>
  public class HunterLabConverter : Converter, IHunterLabConverter
  {
    public XYZ GetXYZFromHunter(HunterLab hunterLab)
    {
      return XYZFromHunter(hunterLab);
    }

    /// <summary>
    /// Converts to XYZ from a Hunter Lab: the inverse of <see cref="XYZConverter.HunterFromXYZ"/>.
    /// </summary>
    internal static XYZ XYZFromHunter(HunterLab hunterLab)
    {
      if (hunterLab == null)
        return null;

      double[] xyz = new double[3];
      // The calculator fills X, Y and Z into the array through ref.
      Calculator.GetXYZFromHunter(hunterLab.Ordinals, ref xyz);
      return new XYZ(xyz);
    }
  }
}
