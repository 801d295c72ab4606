using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
  /// <summary>
  /// Wrapper class to wrap calculations related to the Munsell Hue scalings
  /// </summary>
  public class MPCalculator : IMPCalculator
  {
    /// <summary>
    /// Get MP from Lab
    /// </summary>
    /// <param name="Lab">Input Lab values - hand over as double array with 3 items</param>
    /// <returns>Formatted MP</returns>
    public string GetMPFromLab(double[] Lab)
    {
      // Lab must hold at least 3 values. Non-finite values yield a hue of "00NN".
      int[] res = MPBasics.GetMPNumFromLab(Lab);
      return MPBasics.GetFormattedMPFromMPNum(res);
    }

    /// <summary>
    /// Get MP from LCh
    /// </summary>
    /// <param name="Lch">Input LCh values - hand over as double array with 3 items</param>
    /// <returns>Formatted MP</returns>
    public string GetMPFromLCh(double[] Lch)
    {
      int[] res = MPBasics.GetMPNumFromLCh(Lch);
      return MPBasics.GetFormattedMPFromMPNum(res);
    }

    /// <summary>
    /// Validate MP 
    /// </summary>
    /// <param name="MP">MP input string</param>
    /// <param name="complete">Check starting only, or complete MP</param>
    /// <returns>Valid or not</returns>
    public bool ValidateMP(string MP, bool complete)
    {
      // With complete false, a partly typed value such as "12YR 4" is accepted.
      return MPBasics.ValidateMP(MP, complete);
    }
  }
}
