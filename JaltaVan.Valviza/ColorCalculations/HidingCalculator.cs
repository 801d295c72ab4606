using System;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
  /// <summary>
  /// This class calculates hiding properties for an extra-ordinary set of Ks and Ss. E.g. Ks and Ss as provided by database for a single RGB
  /// </summary>
  internal class HidingCalculator
  {
    // See overloaded constructor and property accessors for documentation
    private readonly WeightTableTypes _weighttableType;
    private readonly OpacityBase _opacityBase;
    private readonly double[] _darkBgReflections;
    private readonly double[] _lightBgReflections;
    private readonly int _reflectionsCount;

    private double _filmThickness;
    private readonly double[,] _kValues;
    private readonly double[,] _sValues;
    private readonly double _saundersonAlpha;
    private readonly double _saundersonK1;
    private readonly double _saundersonK2;

    // Output properties
    private double[] _darkReflections;
    private double[] _lightReflections;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="weighttableType">Weighttable type</param>
    /// <param name="darkBgReflections">Reflections of the dark background in the color system in use</param>
    /// <param name="lightBgReflections">Reflections of the light background in the color system in use</param>
    /// <param name="filmThickness">Film thickness in m</param>
    /// <param name="kValues">The absorption coefficients K for a given set of relevant color pigments. Division by the film thickness will be performed internally</param>
    /// <param name="sValues">The scattering coefficients S for a given set of relevant color pigments. Division by the film thickness will be performed internally</param>
    /// <param name="saundersonAlpha">Saunderson correction alpha</param>
    /// <param name="saundersonK1">Saunderson correction k1 (outer surface reflectance correction)</param>
    /// <param name="saundersonK2">Saunderson correction k2 (inner surface reflectance correction)</param>
    /// <param name="backgroundCorrection">The type of background correction (None or Saunderson) to apply before calculations</param>
    /// <param name="opacityBase">The method to use for the calculation of opacity</param>
    internal HidingCalculator(WeightTableTypes weighttableType, double[] darkBgReflections, double[] lightBgReflections, double filmThickness,
                              double[,] kValues, double[,] sValues, double saundersonAlpha, double saundersonK1, double saundersonK2,
                              BackgroundCorrection backgroundCorrection, OpacityBase opacityBase)
    {
      // The light background array, both bounds of the second dimension of the K and S tables and
      // every later reflection array are taken to have this same length.
      _reflectionsCount = darkBgReflections.Length;
      _opacityBase = opacityBase;
      // Background handling
      if (backgroundCorrection == BackgroundCorrection.SaundersonBackgroundCorrection)
      {
        // Use internal ColorCalculator for such rather simple operations
        Calculator cc = new Calculator();
        cc.SetSaunderson(saundersonAlpha, saundersonK1, saundersonK2);
        _darkBgReflections = new double[_reflectionsCount];
        _lightBgReflections = new double[_reflectionsCount];
        // The corrected values go into new arrays. The caller's background arrays are left
        // unchanged.
        cc.GetSaundersonCorrectedReflectance(darkBgReflections, ref _darkBgReflections);
        cc.GetSaundersonCorrectedReflectance(lightBgReflections, ref _lightBgReflections);
      }
      else
      {
        // Without correction the caller's arrays are stored as references, not copied, so later
        // changes to them by the caller affect this instance.
        _darkBgReflections = darkBgReflections;
        _lightBgReflections = lightBgReflections;
      }
      _filmThickness = filmThickness;
      _kValues = kValues;
      _sValues = sValues;
      _saundersonAlpha = saundersonAlpha;
      _saundersonK1 = saundersonK1;
      _saundersonK2 = saundersonK2;
      _weighttableType = weighttableType;
    }

    /// <summary>
    /// Run preparation calculations
    /// </summary>
    /// <param name="amounts">Color pigment amounts of a given recipe in percent</param>
    internal void PrepareCalculations(double[] amounts)
    {
      // Uses the film thickness given to the constructor or stored by the last call to the
      // overload below.
      PrepareCalculations(amounts, _filmThickness);
    }

    /// <summary>
    /// Run preparation calculations
    /// </summary>
    /// <param name="amounts">Color pigment amounts of a given recipe in percent</param>
    /// <param name="filmThickness">New thicker or thinner filmthickness</param>
    internal void PrepareCalculations(double[] amounts, double filmThickness)
    {
      // Has film thickness changed?
      if (_filmThickness != filmThickness)
        _filmThickness = filmThickness;

      // The outputs are reallocated on every call. When the thickness is not positive they stay
      // all zero, and the stored thickness makes both Calculate methods return -1.
      _darkReflections = new double[_reflectionsCount];
      _lightReflections = new double[_reflectionsCount];

      // Guard for division by 0
      if (filmThickness > 0)
      {
        // Calculate reflections for dark + light backgrounds
        double[] k1 = new double[_reflectionsCount];
        double[] s1 = new double[_reflectionsCount];

        // Create local copy of pigment amounts and renormalize
        int lengthX = amounts.Length;
        int lengthY = _reflectionsCount;

        double[] normalizedAmounts = new double[amounts.Length];
        // If the amounts sum to 0, every normalized amount becomes NaN or infinity and so do all
        // reflections.
        double denominator = 0;

        // Normalize to NOT allow partial film thickness
        for (int i = 0; i < normalizedAmounts.Length; i++)
        {
          denominator += amounts[i];
        }

        for (int i = 0; i < normalizedAmounts.Length; i++)
        {
          // Scales the amounts to sum 1, e.g. 30 and 10 become 0.75 and 0.25, so the result does
          // not depend on the percentages adding up to 100.
          normalizedAmounts[i] = amounts[i] / denominator;
        }

        // Matrix dot vector
        for (int binIndex = 0; binIndex < lengthY; ++binIndex)
        {
          double ksum = 0;
          double ssum = 0;

          for (int colIndex = 0; colIndex < lengthX; ++colIndex)
          {
            // The tables are indexed [pigment, bin]. The first dimension must cover amounts.Length
            // and the second _reflectionsCount.
            ksum += _kValues[colIndex, binIndex] * normalizedAmounts[colIndex];
            ssum += _sValues[colIndex, binIndex] * normalizedAmounts[colIndex];
          }

          // Tweak global bins if K or S is zero per bin (which is not overall recipe, only if a single bin has a zero K or S value)
          if (ksum == 0)
          {
            // A zero K would make the exponent below 1 and the reflection denominator 0. A zero S
            // would make K/S infinite. A tiny positive value avoids both.
            ksum = 1e-8 / filmThickness;
          }
          if (ssum == 0)
          {
            ssum = 1e-8 / filmThickness;
          }

          k1[binIndex] = ksum;
          s1[binIndex] = ssum;
        }

        // Calculate these only once and re-use them in the loop for better performance
        double alphaTimesK1 = _saundersonAlpha * _saundersonK1;
        double oneMinusK1TimesOneMinusK2 = (1 - _saundersonK1) * (1 - _saundersonK2);

        for (int i = 0; i < _reflectionsCount; ++i)
        {
          // Kubelka-Munk ratio K/S. With the zero guards above it is always finite and positive.
          double x = k1[i] / s1[i];
          double a;

          // These two formulas are equivalent - and equally precise -, first one only being more efficient when x > 100000
          if (x > 100000.0)
          {
            // Series form of the expression below for large K/S. It avoids subtracting two nearly
            // equal large numbers. E.g. x = 1e6 gives a ≈ 5e-7.
            a = 1 / (2 * x) - 1 / (2 * x * x);
          }
          else
          {
            // a is the Kubelka-Munk reflectance of an infinitely thick layer, in (0, 1). E.g. x =
            // 1 gives a = 2 - √3 ≈ 0.268.
            a = 1 + x - Math.Sqrt(x * x + 2 * x);
          }

          // The reciprocal of that reflectance, always greater than 1.
          double R0 = 1 / a;

          // Halfways scatter factor, in the interval (0, 1] where the 1 would mean infinite specimen thickness
          double exp = Math.Exp(-2 * Math.Sqrt(k1[i] * (k1[i] + 2 * s1[i])) * filmThickness);

          // Background values are used here after the optional Saunderson correction done in the
          // constructor.
          double rgLigth = _lightBgReflections[i];
          double rgDark = _darkBgReflections[i];

          // Reflection without Saunderson's correction
          double reflL = ((R0 * (a - rgLigth) * exp) - ((R0 - rgLigth) * a)) / (((a - rgLigth) * exp) - R0 + rgLigth);
          // With Saunderson's correction
          reflL = alphaTimesK1 + oneMinusK1TimesOneMinusK2 * reflL / (1.0f - _saundersonK2 * reflL);
          // Stored value includes the forward Saunderson correction, so it is comparable with
          // measured reflections.
          _lightReflections[i] = reflL;

          // Same Kubelka-Munk formula as for the light background, but over the dark background.
          double reflD = ((R0 * (a - rgDark) * exp) - ((R0 - rgDark) * a)) / (((a - rgDark) * exp) - R0 + rgDark);
          // With Saunderson's correction
          reflD = alphaTimesK1 + oneMinusK1TimesOneMinusK2 * reflD / (1.0f - _saundersonK2 * reflD);
          _darkReflections[i] = reflD;
        }
      }
    }

    #region Calculation methods

    /// <summary>
    /// Calculate hiding properties contrast ratio in given Illumination + Observer
    /// </summary>
    /// <param name="ill">Illumination / light source</param>
    /// <param name="obs">Observer</param>
    /// <param name="cc">The Calculator containing the color coefficients of the currently used illumination/observer (ColorCoefficients) </param>
    /// <param name="contrastRatio">The result as lightness ratio of the same film thickness across the minimum and maximum measured BG reflectances</param>
    internal void CalculateContrastRatio(Illuminants ill, Observers obs, Calculator cc, out double contrastRatio)
    {
      // Init result
      contrastRatio = -1;

      // Confirm that PrepareCalculations without a given film thickness was executed before, or PrepareCalculations with film thickness change was executed before
      if (_filmThickness > 0)
      {
        // Remember the current Ill/Obs setting of the given calculator to restore it afterwards
        Illuminants startIll = cc.Illumination;
        Observers startObs = cc.Observer;

        // The caller's calculator is switched to the requested illuminant and observer here and
        // switched back after both XYZ conversions.
        cc.SetObservationConfig(ill, obs);

        double[] darkXYZ = new double[3];
        double[] lightXYZ = new double[3];

        // Get other values directly from other parameter
        cc.GetXYZFromReflections(_darkReflections, ref darkXYZ);
        cc.GetXYZFromReflections(_lightReflections, ref lightXYZ);

        // Leave the current calculator in its original condition
        cc.SetObservationConfig(startIll, startObs);

        // Ratio of the Y values over dark and light backgrounds, e.g. 45 / 50 = 0.9. Equal
        // reflections over both backgrounds give 1.
        contrastRatio = (darkXYZ[1] / lightXYZ[1]);
      }
    }

    /// <summary>
    /// Calculate hiding properties opacity in given Illumination + Observer
    /// </summary>
    /// <param name="ill">Illumination / light source</param>
    /// <param name="obs">Observer</param>
    /// <param name="cc">The Calculator containing the color coefficients of the currently used illumination/observer (ColorCoefficients) </param>
    /// <param name="opacity">The result as ColorDiff.DeCMC/2:1 (acceptability) of both background reflections converted to L*a*b*</param>
    internal void CalculateOpacity(Illuminants ill, Observers obs, Calculator cc, out double opacity)
    {
      // Init result
      opacity = -1;

      // Confirm that PrepareCalculations without a given film thickness was executed before, or PrepareCalculations with film thickness change was executed before
      if (_filmThickness > 0)
      {
        // We need another instance of the Calculator class here to support different Ill/Obs combinations while holding on to the current setting (no change of the original instance)
        Calculator cc_hiding = new Calculator(_weighttableType, ill, obs);
        // A calculator built for the requested illuminant and observer, so no caller state is
        // changed. It uses the weight table type from the constructor.
        cc_hiding.SetObservationConfig(ill, obs);
        
        double[] darkXYZ = new double[3];
        double[] lightXYZ = new double[3];

        // Get other values directly from other parameter
        cc_hiding.GetXYZFromReflections(_darkReflections, ref darkXYZ);
        cc_hiding.GetXYZFromReflections(_lightReflections, ref lightXYZ);

        // Conversion to L*a*b*
        double[] darkLab = new double[3];
        double[] lightLab = new double[3];
        cc_hiding.GetLabFromXYZ(darkXYZ, ref darkLab);
        cc_hiding.GetLabFromXYZ(lightXYZ, ref lightLab);

        switch (_opacityBase)
        {
          case OpacityBase.ColorDiffdEcmc:
            {
              double[] DarkLCh = new double[3];
              double[] LightLCh = new double[3];

              cc_hiding.GetLChFromLab(darkLab, ref DarkLCh);
              cc_hiding.GetLChFromLab(lightLab, ref LightLCh);

              // CMC difference between the films over dark and over light background, computed on
              // LCh.
              cc_hiding.GetdEcmc(DarkLCh, LightLCh, ref opacity, 1.0f);
            }
            break;
          case OpacityBase.ColorDiffdE2000:
            {
              // CIEDE2000 difference computed directly on the two Lab values.
              cc_hiding.GetdE2000FromLab(darkLab, lightLab, ref opacity);
            }
            break;
          default:
            // Any other OpacityBase value throws after the opacity has already been set to -1.
            throw new NotImplementedException("Opacity can not be calculated due to not implemented OpacityBase method: " + _opacityBase);
        }
      }
    }


    /// <summary>
    /// Derives per bin the reflectance of a fully hiding film from reflectances measured over the
    /// stored dark and light backgrounds. Stops at the first bin that fails a check and returns its
    /// error code.
    /// </summary>
    internal LastErrorTypes CalculateHidingReflections(double[] DarkReflections, double[] LightReflections, out double[] HidingReflections)
    {
      HidingReflections = new double[_reflectionsCount];
      for (var i = 0; i < _reflectionsCount; i++)
      {
        // -1 marks bins not computed. After an early error return, bins from the failing one
        // onward keep -1 and earlier bins keep their results.
        HidingReflections[i] = -1;
      }

      // Both measured arrays must match the background count.
      if (DarkReflections.Length != _reflectionsCount || LightReflections.Length != _reflectionsCount)
      {
        return LastErrorTypes.Hiding_ReflectionCountNotEqual;
      }

      //Check for no fractions (>1)
      for (int i = 0; i < _reflectionsCount; i++)
      {
        // All four inputs must be fractions in [0, 1], not percent.
        if (DarkReflections[i] < 0d || DarkReflections[i] > 1d)
          return LastErrorTypes.Hiding_NoFraction;
        if (LightReflections[i] < 0d || LightReflections[i] > 1d)
          return LastErrorTypes.Hiding_NoFraction;
        if (_darkBgReflections[i] < 0d || _darkBgReflections[i] > 1d)
          return LastErrorTypes.Hiding_NoFraction;
        if (_lightBgReflections[i] < 0d || _lightBgReflections[i] > 1d)
          return LastErrorTypes.Hiding_NoFraction;
      }

      for (int i = 0; i < _reflectionsCount; i++)
      {
        // In every bin the light background must exceed the dark one by at least 0.01, or the
        // two-background formula below is ill-conditioned.
        if (_lightBgReflections[i] - _darkBgReflections[i] < 0.01)
          return LastErrorTypes.Hiding_MinFractionBGDiff;

        // A reflection over the dark background may exceed the one over the light background by at
        // most 0.002.
        if (DarkReflections[i] - LightReflections[i] > 0.002)
          return LastErrorTypes.Hiding_MaxAccuracyDiff;

        // Nearly equal reflections over both backgrounds mean the film already hides. The mean is
        // used directly.
        if (Math.Abs(LightReflections[i] - DarkReflections[i]) < 0.0001)
        {
          // same values
          HidingReflections[i] = (LightReflections[i] + DarkReflections[i]) / 2d;
        }
        else if (DarkReflections[i] - LightReflections[i] > 0)
        {
          // Accept data till 0,2 percent difference (0,002 fraction values) to compensate small errors on dark reflection measurements on very strong opaque dark colors
          HidingReflections[i] = (LightReflections[i] + DarkReflections[i]) / 2d;
        }
        else
        {
          // Both measurements within 0.001 of their backgrounds mean the film barely changes the
          // background, so no hiding value can be derived.
          if (Math.Abs(LightReflections[i] - _lightBgReflections[i]) < 0.001
            && Math.Abs(DarkReflections[i] - _darkBgReflections[i]) < 0.001)
          {
            return LastErrorTypes.Hiding_KS_TooCloseToZero;
          }

          // Every input must be at least alpha*k1, or its inverse Saunderson correction below
          // becomes negative.
          if (_saundersonAlpha * _saundersonK1 > DarkReflections[i])
            return LastErrorTypes.Hiding_SaundersonCorrNotPossible;
          if (_saundersonAlpha * _saundersonK1 > LightReflections[i])
            return LastErrorTypes.Hiding_SaundersonCorrNotPossible;
          if (_saundersonAlpha * _saundersonK1 > _darkBgReflections[i])
            return LastErrorTypes.Hiding_SaundersonCorrNotPossible;
          if (_saundersonAlpha * _saundersonK1 > _lightBgReflections[i])
            return LastErrorTypes.Hiding_SaundersonCorrNotPossible;

          double x;
          // Kubelka-Munk a = (R∞ + 1/R∞) / 2, computed from both backgrounds and both measurements
          // after removing the Saunderson correction. E.g. R∞ = 0.5 gives x = 1.25.
          x = (((ApplySaundersonCorrection((_lightBgReflections[i])) - ApplySaundersonCorrection(LightReflections[i]))
              * (1d + ApplySaundersonCorrection(_darkBgReflections[i]) * ApplySaundersonCorrection(DarkReflections[i]))
              + (ApplySaundersonCorrection(DarkReflections[i]) - ApplySaundersonCorrection(_darkBgReflections[i]))
              * (1d + ApplySaundersonCorrection(_lightBgReflections[i]) * ApplySaundersonCorrection(LightReflections[i])))
             / (2d * (ApplySaundersonCorrection((_lightBgReflections[i])) * ApplySaundersonCorrection(DarkReflections[i])
                   - ApplySaundersonCorrection(_darkBgReflections[i]) * ApplySaundersonCorrection(LightReflections[i]))));

          double ApplySaundersonCorrectionA = 0d;
          // For any R∞ in (0, 1], a is at least 1. A smaller value has no real root, and it is
          // accepted only in the two limiting cases below.
          if (x < 1)
          {
            if ((DarkReflections[i] - _darkBgReflections[i]) > 0.01 && (LightReflections[i] - _lightBgReflections[i]) > -0.001)
            {
              // Dark measurement well above its background with the light one not below it:
              // clamped to the upper limit 1.
              ApplySaundersonCorrectionA = 1;
            }
            else if ((LightReflections[i] - _lightBgReflections[i]) < -0.01 && (DarkReflections[i] - _darkBgReflections[i]) < 0.001)
            {
              // Light measurement well below its background with the dark one not above it:
              // clamped to 0.
              ApplySaundersonCorrectionA = 0;
            }
            else
            {
              return LastErrorTypes.Hiding_A_lessThanOne;
            }
          }
          else
          {
            // Inverts a: x = 1.25 gives 1.25 - √0.5625 = 0.5.
            ApplySaundersonCorrectionA = x - Math.Sqrt(Math.Pow(x, 2) - 1);
          }

          // Forward Saunderson correction of R∞. With k1 = k2 = 0 the result is R∞ itself.
          HidingReflections[i] = (_saundersonAlpha * _saundersonK1) + (((1 - _saundersonK1) * (1 - _saundersonK2)) * ApplySaundersonCorrectionA / (1.0f - _saundersonK2 * ApplySaundersonCorrectionA));
        }

      }

      return LastErrorTypes.NoError;
    }
    #endregion

    #region private functions

    private double ApplySaundersonCorrection(double reflection)
    {
      return (reflection - _saundersonAlpha * _saundersonK1) / ((1 - _saundersonK1) * (1 - _saundersonK2) + _saundersonK2 * (reflection - _saundersonAlpha * _saundersonK1));
    }

    #endregion private functions
  }
}
