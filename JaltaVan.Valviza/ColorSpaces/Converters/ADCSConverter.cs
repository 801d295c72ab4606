using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class used to convert ADCS to other ColorSpaces
  /// </summary>
  public class ADCSConverter : Converter, IADCSConverter
  {
    /// <summary>
    /// Gets the LCh from an ADCS.
    /// </summary>
    /// <param name="adcs">The ADCS.</param>
    /// <returns>The LCh color.</returns>
    public LCh GetLChFromADCS(ADCS adcs)
    {
      return LChFromADCS(adcs);
    }

    /// <summary>
    /// Converts to LCh from an ADCS: the inverse of <see cref="LChConverter.ADCSFromLCh"/>.
    /// </summary>
    /// <param name="adcs">The ADCS.</param>
    /// <returns>The LCh color.</returns>
    internal static LCh LChFromADCS(ADCS adcs)
    {
      if (adcs == null)
        return null;

      double cieH = ADCSBasics.GetCieHFromArtHue(adcs.Hue);
      int hueSegment = ADCSBasics.GetArtHueSegFromArtHue(adcs.Hue);
      // Chroma is a percentage of the segment's full chroma angle. For example, 50 with a full
      // angle of 60 gives 30 degrees.
      double adjustedChromaAngle = adcs.Chroma / 100.0 * ADCSBasics.GetMaxAdjustedChromaAngle(hueSegment);
      // Depth is a percentage of the edge distance at the whole degree chroma section, not at the
      // exact angle.
      double adjustedDepth = adcs.Depth / 100.0 * ADCSBasics.GetMaxAdjustedDepth(ADCSBasics.CalcChromaSection(hueSegment, adjustedChromaAngle), hueSegment);

      return ADCSBasics.GetLChFromAdjusted(adjustedDepth, adjustedChromaAngle, cieH, hueSegment);
    }
  }
}
