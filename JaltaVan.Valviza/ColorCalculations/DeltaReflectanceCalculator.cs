namespace JaltaVan.Valviza.ColorCalculations
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Interop;

  /// <summary>
  /// Shifts a standard reflectance by the average theoretical-minus-measured difference of the
  /// reference mixes, wavelength by wavelength.
  /// </summary>
  public class DeltaReflectanceCalculator : IDeltaReflectanceCalculator
  {
    #region Private Static Fields

    /// <summary>
    /// Lower limit value that a reflectance should have.
    /// </summary>
    private const double ReflectanceLowerLimit = 0.00001;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets the reflectance data after applying delta correction.
    /// </summary>
    /// <param name="standardReflectance">Standard reflectance data.</param>
    /// <param name="theoreticalReflectances">Reflectance data for references used to create a theoretical mix.</param>
    /// <param name="measuredReflectances">Reflectance data for references that were measured from an actual mix.</param>
    /// <exception cref="ArgumentNullException">
    /// Thrown if a parameter is null. 
    /// </exception>
    /// <exception cref="ArgumentException">
    /// Thrown if parameter theoreticalReflectances doesn't have the same length as parameter measuredReflectances.
    /// Thrown if theoreticalReflectances doesn't at least holds a single element
    /// Thrown if a value in standardReflectances is less then 16 elements
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown if theoreticalReflectances or measuredReflectances hold an invalid value (null, or an array that is not of the same length as standardReflectance)
    /// </exception>
    /// <returns>Reflectance after delta correction for each wavelength</returns>
    public double[] GetCorrectedReflectance(
      double[] standardReflectance, 
      IList<double[]> theoreticalReflectances, 
      IList<double[]> measuredReflectances)
    {
      if (standardReflectance == null)
      {
        throw new ArgumentNullException("standardReflectance.");
      }

      if (theoreticalReflectances == null)
      {
        throw new ArgumentNullException("theoreticalReflectances.");
      }

      if (measuredReflectances == null)
      {
        throw new ArgumentNullException("measuredReflectances.");
      }

      if (theoreticalReflectances.Count != measuredReflectances.Count)
      {
        throw new ArgumentException("Parameters theoreticalReflectances must be of equal length as measuredReflectances.");
      }

      // This also keeps the division by Count below away from zero. Both lists are nonempty
      // because their counts were checked as equal.
      if (measuredReflectances.Count == 0)
      {
        throw new ArgumentException("Parameters theoreticalReflectances and measuredReflectances must both have a length of 1 or more.");
      }

      if (standardReflectance.Length < 16)
      {
        throw new ArgumentException("Parameter standardReflectance must have at least 16 values");
      }

      // All three arrays are indexed by the same wavelength position, so each reference must match
      // the standard's length.
      if (theoreticalReflectances.Where(x => x == null || x.Length != standardReflectance.Length).Any())
      {
        throw new ArgumentOutOfRangeException("Parameter theoreticalReflectances contains an invalid value");
      }

      if (measuredReflectances.Where(x => x == null || x.Length != standardReflectance.Length).Any())
      {
        throw new ArgumentOutOfRangeException("Parameter measuredReflectances contains an invalid value");
      }

      var correctedReflectance = new double[standardReflectance.Length];
      var mixDifference = new double[standardReflectance.Length];

      // Theoretical and measured arrays are paired by list index. Example: differences of 0.02 and
      // -0.01 at one wavelength sum to 0.01.
      for (int theorReflectancesIndex = 0; theorReflectancesIndex < theoreticalReflectances.Count; theorReflectancesIndex++)
      {
        for (var reflectanceSamplingRateIndex = 0; reflectanceSamplingRateIndex < standardReflectance.Length; reflectanceSamplingRateIndex++)
        {
          mixDifference[reflectanceSamplingRateIndex] =
            mixDifference[reflectanceSamplingRateIndex] +
            (theoreticalReflectances[theorReflectancesIndex][reflectanceSamplingRateIndex] -
              measuredReflectances[theorReflectancesIndex][reflectanceSamplingRateIndex]);
        }
      }

      for (var reflectanceSamplingRateIndex = 0; reflectanceSamplingRateIndex < standardReflectance.Length; reflectanceSamplingRateIndex++)
      {
        // Adds the mean difference to the standard. Example: standard 0.30 and summed difference
        // 0.01 over 2 references give 0.30 + 0.005 = 0.305.
        correctedReflectance[reflectanceSamplingRateIndex] =
          standardReflectance[reflectanceSamplingRateIndex] +
          (mixDifference[reflectanceSamplingRateIndex] / theoreticalReflectances.Count);

        // Results at or below zero become ReflectanceLowerLimit, so every output is strictly
        // positive; small positive values below the limit are kept unchanged.
        if (correctedReflectance[reflectanceSamplingRateIndex] <= 0.0)
        {
          correctedReflectance[reflectanceSamplingRateIndex] = ReflectanceLowerLimit;
        }
      }

      return correctedReflectance;
    }

    #endregion
  }
}
