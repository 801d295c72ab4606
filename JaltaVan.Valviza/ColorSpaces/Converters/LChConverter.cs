using System;

using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Converters.Interfaces;
using JaltaVan.Valviza.ColorSpaces.WeightTables;
using JaltaVan.Valviza.ColorSpaces.RGBMatrices;

namespace JaltaVan.Valviza.ColorSpaces.Converters
{
  /// <summary>
  /// Class LChConverter [Regular class]
  /// </summary>
  public class LChConverter : Converter, ILChConverter
  {
    /// <summary>
    /// Gets the Lab from a LCh.
    /// </summary>
    /// <param name="lch">The lch.</param>
    /// <returns>The Lab color.</returns>
    public Lab GetLabFromLCh(LCh lch)
    {
      // Pure delegate. A null input returns null, as in LabFromLCh.
      return LabFromLCh(lch);
    }


    /// <summary>
    /// Gets the A D C S from LCh.
    /// </summary>
    /// <param name="lch">The lch.</param>
    /// <returns>The ADCS color.</returns>
    public ADCS GetADCSFromLCh(LCh lch)
    {
      // Pure delegate. A null input returns null, as in ADCSFromLCh.
      return ADCSFromLCh(lch);
    }


    /// <summary>
    /// Labs from LCh.
    /// </summary>
    /// <param name="lch">The lch.</param>
    /// <returns>The Lab color.</returns>
    internal static Lab LabFromLCh(
        LCh lch)
    {
      if (lch == null)
        return null;

      // The hue is in degrees and converted to radians. Example: C = 10, h = 90 gives a ≈ 0 and b
      // = 10, and L passes through unchanged.
      return new Lab
      {
        CieL = lch.CieL,
        Ciea = lch.CieC * Math.Cos(lch.Cieh * (Math.PI / 180.0)),
        Cieb = lch.CieC * Math.Sin(lch.Cieh * (Math.PI / 180.0))
      };
    }


    /// <summary>
    /// Converts to A D C S from a LCh.
    /// </summary>
    /// <param name="lch">The lch.</param>
    /// <returns>The ADCS color.</returns>
    internal static ADCS ADCSFromLCh(
        LCh lch)
    {
      if (lch == null)
        return null;

      // Depth and Chroma are percentages of the per-hue-segment maximums, not raw adjusted values.
      ADCS A = new ADCS();

      // Convert CIE LCh [although the chroma and hue-angle are 
      // 'art adjusted' from the CIE scales] to Art Depth, Chroma-Angle
      double adjustedDepth = ADCSBasics.GetAdjustedDepthFromLCh(lch);
      double adjustedChromaAngle = ADCSBasics.GetAdjustedChromaAngleFromLCh(lch);

      // The art hue, not the CIE hue, selects the segment that bounds both maximums.
      double artHue = ADCSBasics.GetArtHueFromCieH(lch.Cieh);
      int hueSegment = ADCSBasics.GetArtHueSegFromArtHue(artHue);
      // The maximum depth depends on the chroma section as well as the segment, so the adjusted
      // chroma angle must be computed before this line.
      double maxAdjDepth = ADCSBasics.GetMaxAdjustedDepth(ADCSBasics.CalcChromaSection(hueSegment, adjustedChromaAngle), hueSegment);
      double maxAdjChromaAngle = ADCSBasics.GetMaxAdjustedChromaAngle(hueSegment);
      // Example: an adjusted depth of 20 against a maximum of 40 gives Depth = 50.
      A.Depth = adjustedDepth / maxAdjDepth * 100.0;
      A.Chroma = adjustedChromaAngle / maxAdjChromaAngle * 100.0;
      A.Hue = artHue;

      return A;
    }
  }
}
