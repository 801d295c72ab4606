using System;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
  /// <summary>
  /// Wrapper class for reflection range conversion
  /// </summary>
  public class ReflectionRangeConverter : IReflectionRangeConverter
  {
    /// <summary>
    /// Method to execute the reflection range conversion
    /// </summary>
    /// <param name="reflections">input reflections array (lenght must match one of the possible ranges: 16, 31, 36, 40)</param>
    /// <returns>output reflections array in 400-700 range</returns>
    public double[] Execute(double[] reflections)
    {
      // Defaults to the only supported target count, 16.
      return Execute(reflections, 16);
    }

    /// <summary>
    /// Method to execute the reflection range conversion
    /// </summary>
    /// <param name="reflections">input reflections array (lenght must match one of the possible ranges: 16, 31, 36, 40)</param>
    /// <param name="targetCount">output count target, only 16 is supported</param>
    /// <returns>output reflections array in target range</returns>
    public double[] Execute(double[] reflections, int targetCount)
    {
      int refl3DataCount = reflections.Length;
      // A 16-value input is returned as the same array instance, not a copy.
      if (refl3DataCount == 16 && targetCount == 16)
      {
        // No conversion required
        return reflections;
      }
      else if (refl3DataCount == 31 && targetCount == 16)
      {
        return Do31To16(reflections);
      }
      else if (refl3DataCount == 36 && targetCount == 16)
      {
        return Do36To16(reflections);
      }
      else if (refl3DataCount == 40 && targetCount == 16)
      {
        return Do40To16(reflections);
      }
      else
      {
        throw new ArgumentException("Only conversions from 31, 36 and 40 to 16 possible");
      }
    }
    
    internal static double[] Do31To16(Double[] Refl31)
    {
      Double[] Refl16 = new Double[16];

      for (int i = 1; i < 15; i++)
      {
        // Triangular 0.25/0.5/0.25 weights centred on input 2i, e.g. output 1 uses inputs 1, 2 and
        // 3.
        Refl16[i] = (Refl31[i * 2 - 1] * 0.25) + (Refl31[i * 2] * 0.5) + (Refl31[i * 2 + 1] * 0.25);
      }
      // The end values have only one neighbour, so the missing side's weight is added to the
      // centre value.
      Refl16[0] = (Refl31[0] * 0.75) + (Refl31[1] * 0.25);
      Refl16[15] = (Refl31[30] * 0.75) + (Refl31[29] * 0.25);

      return Refl16;
    }

    internal static double[] Do36To16(Double[] Refl36)
    {
      Double[] Refl16 = new Double[16];

      //1st channel is a subchannel 350-360nm, ignore that
      for (int i = 0; i < 16; i++)  //start at 400
      {
        // Output i is centred on input 2i+2. Input 0 is skipped, and inputs 34 and 35 are never
        // used.
        Refl16[i] = (Refl36[i * 2 + 1] * 0.25) + (Refl36[i * 2 + 2] * 0.5) + (Refl36[i * 2 + 3] * 0.25);
      }

      return Refl16;
    }

    internal static double[] Do40To16(Double[] Refl40)
    {
      //Do36To16() expects a 36 channel array as input
      Double[] Refl36 = new Double[36];

      //First remove the subchannels
      for (int i = 2; i < 38; i++) //start at 380
      {
        // Copies inputs 2..37 to 0..35, dropping the first two and last two channels.
        Refl36[i - 2] = Refl40[i];
      }

      return Do36To16(Refl36);
    }

  }
}
