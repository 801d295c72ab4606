/*
 * Computes B values and a relative color strength from reflectance data, but only while the shared
 * Calculator is set to illuminant D65 with the CIE 10° observer. A reflectance is turned into XYZ
 * by the Calculator. Its chromaticity distance and hue angle from the white point are then fed
 * into a piecewise cubic in hue, taken from one of five static coefficient tables, which gives the
 * B value. For a standard and a batch, the code keeps rescaling each K/S spectrum by a cumulative
 * factor until both B values fall within the threshold or the iteration limit is reached, then
 * compares the two factors. The coefficient tables are loaded once into a static list on first
 * construction and shared by all instances.
 */
using JaltaVan.Valviza.ColorCalculations.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Valviza.ColorCalculations
{
  internal class StandardColorDepth_DIN53235
  {
    /// <summary>
    /// One hue segment of a piecewise cubic: Phi0 is the starting angle in degrees, APhi0 the value
    /// there and K1 to K3 the polynomial terms; Range is an ordinal that the lookup in GetaPhi
    /// never reads.
    /// </summary>
    private class PolynoomCoefficients
    {
      internal PolynoomCoefficients(int range, double phi0, double aPhi0, double k1, double k2, double k3)
      {
        _range = range;
        _phi0 = phi0;
        _aPhi0 = aPhi0;
        _K1 = k1;
        _K2 = k2;
        _K3 = k3;
      }

      private int _range = 0;
      internal int Range
      {
        get { return _range; }
        set { _range = value; }
      }

      private double _phi0 = 0.00;
      internal double Phi0
      {
        get { return _phi0; }
        set { _phi0 = value; }
      }

      private double _aPhi0 = 0.00;
      internal double APhi0
      {
        get { return _aPhi0; }
        set { _aPhi0 = value; }
      }

      private double _K1 = 0.00;
      internal double K1
      {
        get { return _K1; }
        set { _K1 = value; }
      }

      private double _K2 = 0.00;
      internal double K2
      {
        get { return _K2; }
        set { _K2 = value; }
      }

      private double _K3 = 0.00;
      internal double K3
      {
        get { return _K3; }
        set { _K3 = value; }
      }
    }

    /// <summary>
    /// Five coefficient lists, one per B-value index 0 to 4, in the same order as
    /// _correctionFactors and GetMethodIndex; each list is sorted by ascending Phi0 and starts at
    /// 0.
    /// </summary>
    private static readonly List<List<PolynoomCoefficients>> _coefficients_D65_10 = new List<List<PolynoomCoefficients>>();

    private Calculator _calc;
    /// <summary>
    /// Iteration stops once both B values lie within plus or minus this threshold.
    /// </summary>
    private double _threshold = 0.00025;
    /// <summary>
    /// Upper bound on passes of the rescaling loop; reaching it still produces a result from the
    /// factors reached so far.
    /// </summary>
    private int _maxIter = 30;
    /// <summary>
    /// Fills the shared coefficient tables only while they are still empty, so later instances
    /// reuse them.
    /// </summary>
    internal StandardColorDepth_DIN53235(Calculator calc)
    {
      if (_coefficients_D65_10.Count == 0)
        LoadCoefficients();

      _calc = calc;
    }

    /// <summary>
    /// Chains to the basic constructor for the table loading, then overrides the threshold and the
    /// iteration limit.
    /// </summary>
    internal StandardColorDepth_DIN53235(Calculator calc, double threshold, int maxIter)
      : this(calc)
    {
      _maxIter = maxIter;
      _threshold = threshold;
    }

    /// <summary>
    /// Constant added per B-value index, so entry i here pairs with coefficient list i; its count
    /// of five also bounds the public B-value loop.
    /// </summary>
    private static readonly List<double> _correctionFactors = new List<double>() { 19.00, 29.00, 41.00, 56.00, 73.00 };

    /// <summary>
    /// Fills bValues[0..4] with one B value per table from a single XYZ triple. Unless the
    /// Calculator is set to D65 and CIE 10°, it returns false and leaves bValues untouched. bValues
    /// must hold at least five entries.
    /// </summary>
    internal bool GetStandardColorDepthFromXYZ(double[] XYZ, ref double[] bValues)
    {
      bool result = false;

      if (_calc.Illumination != Illuminants.D65 || _calc.Observer != Observers.CIE10degree)
        return result;

      for (int i = 0; i < _correctionFactors.Count; i++)
      {
        double bValue = 0.0;
        if (GetStandardColorDepthFromXYZ(XYZ, i, ref bValue))
          bValues[i] = bValue;
        else
          return false;
      }

      return true;
    }

    /// <summary>
    /// Sets SCD only for D65 with CIE 10°; otherwise it returns false and leaves SCD as passed in.
    /// The input reflectance arrays are never modified.
    /// </summary>
    internal bool GetStandardColorDepthForStandardAndBatch(double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods method, ref double SCD)
    {
      bool result = false;

      if (_calc.Illumination != Illuminants.D65 || _calc.Observer != Observers.CIE10degree)
        return result;

      double batchBFactor = 1.0;
      double standardBFactor = 1.0;

      int iterCounter = 0;

      // B-values from 1% until 1/200 % shades - in this order
      double[] standardBValues = new double[5];

      CalculateBValues(reflectanceStandard, ref standardBValues);

      // Takes the table index from the flag; for BDepth_ClosestToZero the loop below replaces it.
      int methodIndex = GetMethodIndex(method);

      // Picks the standard's B value with the smallest magnitude; the strict comparison keeps the
      // first one on ties, so the values {3.1, -0.4, 1.2, 5.0, 7.0} give index 1.
      if (method == ColorStrengthMethods.BDepth_ClosestToZero)
      {
        double bClosestZero = double.MaxValue;

        for (int i = 0; i < standardBValues.Length; i++)
        {
          if (Math.Abs(standardBValues[i]) < bClosestZero)
          {
            methodIndex = i;
            bClosestZero = Math.Abs(standardBValues[i]);
          }
        }
      }

      double batchBValue = 0.0;

      // The batch is evaluated only with the one chosen table, not with all five.
      CalculateBValue(reflectanceBatch, methodIndex, ref batchBValue);

      double standardBValue = standardBValues[methodIndex];

      // GetAdjustedRflectance never writes to these copies, so every pass starts from the
      // unchanged spectra and all progress is carried in the cumulative factors.
      double[] reflectanceStandardTemp = new double[reflectanceStandard.Length];
      double[] reflectanceBatchTemp    = new double[reflectanceBatch.Length];
      Array.Copy(reflectanceStandard, reflectanceStandardTemp, reflectanceStandard.Length);
      Array.Copy(reflectanceBatch, reflectanceBatchTemp, reflectanceBatch.Length);

      
      // Scratch K/S arrays, overwritten on every pass.
      double[] KoverSStandard = new double[reflectanceStandard.Length];
      double[] KoverSBatch = new double[reflectanceBatch.Length];

      // Loops while either B value lies outside the threshold; the post-increment sits after the
      // &&, so a pass is counted only while that holds, which caps the passes at _maxIter.
      while ((Math.Abs(standardBValue) > _threshold ||
             Math.Abs(batchBValue) > _threshold) &&
             iterCounter++ < _maxIter)
      {
        // Each pass multiplies the cumulative factor by 0.9 raised to the current B value,
        // rebuilds the reflectance and measures its B value again, driving it toward zero.
        double[] refracted = GetAdjustedRflectance(reflectanceStandardTemp, standardBValue, ref KoverSStandard, ref batchBFactor);
        CalculateBValue(refracted, methodIndex, ref standardBValue);

        double[] refractedb = GetAdjustedRflectance(reflectanceBatchTemp, batchBValue, ref KoverSBatch, ref standardBFactor);
        CalculateBValue(refractedb, methodIndex, ref batchBValue);
      }

      // Equals 100 × batchBFactor / standardBFactor: batchBFactor 1.0 and standardBFactor 0.8 give
      // 125. When no pass runs, both stay 1.0 and the result is 100.
      SCD = 100.0 / ( standardBFactor / batchBFactor );

      return true;
    }

    /// <summary>
    /// Maps each single BDepth flag to its table index 0 to 4; None, BDepth_ClosestToZero and any
    /// combination of flags all end up at 0.
    /// </summary>
    private int GetMethodIndex(ColorStrengthMethods method)
    {
      switch (method)
      {
        case ColorStrengthMethods.BDepth_1_1:
          return 0;
        case ColorStrengthMethods.BDepth_1_3:
          return 1;
        case ColorStrengthMethods.BDepth_1_9:
          return 2;
        case ColorStrengthMethods.BDepth_1_25:
          return 3;
        case ColorStrengthMethods.BDepth_1_200:
          return 4;
        case ColorStrengthMethods.BDepth_1_1 | ColorStrengthMethods.BDepth_1_3:
          break;
      }
      return 0;
    }
    
    /// <summary>
    /// Returns a reflectance whose K/S is the original K/S times the updated cumulative modFactor.
    /// The steps are Saunderson correction, Kubelka–Munk K/S = (1 − R)² / (2R), the factor update
    /// and scaling, the inverse R = 1 + K/S − √(K/S(K/S + 2)), then reversed Saunderson correction.
    /// KOverS is overwritten, and its length sets the loop bounds.
    /// </summary>
    private double[] GetAdjustedRflectance(double[] reflectance, double bValue, ref double[] KOverS, ref double modFactor)
    { 
      double[] saund = new double[reflectance.Length];
      _calc.GetSaundersonCorrectedReflectance(reflectance, ref saund);

      for (int i = 0; i < KOverS.Length; i++)
      {
        double temp = 1.00 - saund[i];
        KOverS[i] = ( temp * temp) / (2.00 * saund[i]);
      }
      
      // Positive B values shrink the factor and negative ones grow it: B = 2 multiplies it by
      // 0.81, B = −1 by about 1.111.
      modFactor = modFactor * Math.Pow(0.90, bValue);

      for (int i = 0; i < KOverS.Length; i++)
      {
        KOverS[i] = KOverS[i] * modFactor;
      }


      double[] refracted = new double[reflectance.Length];

      
      for (int i = 0; i < KOverS.Length; i++)
      {
        // Solves (1 − R)² / (2R) = K/S for the root between 0 and 1; K/S = 0 gives R = 1.
        refracted[i] = 1.00 + KOverS[i] - Math.Sqrt(KOverS[i] * (KOverS[i] + 2.00));
      }


      double[] reversedSaund = new double[reflectance.Length];

      _calc.GetReversedSaundersonCorrectedReflectance(refracted, ref reversedSaund);

      return reversedSaund;
    }



    /// <summary>
    /// Converts the reflectance to XYZ once, then fills every slot of bValues by index, so the
    /// array must not be longer than the five tables.
    /// </summary>
    private bool CalculateBValues(double[] reflectance, ref double[] bValues)
    {
      double[] XYZ = new double[3];

      _calc.GetXYZFromReflections(reflectance, ref XYZ);

      for (int i = 0; i < bValues.Length; i++)
      {
        double bValue = 0.0;
        if (GetStandardColorDepthFromXYZ(XYZ, i, ref bValue))
          bValues[i] = bValue;
        else
          return false;
      }

      return true;
    }

    /// <summary>
    /// Same conversion as CalculateBValues, but it evaluates only the table at methodIndex.
    /// </summary>
    private bool CalculateBValue(double[] reflectance, int methodIndex, ref double bValue)
    {
      double[] XYZ = new double[3];

      _calc.GetXYZFromReflections(reflectance, ref XYZ);

      return GetStandardColorDepthFromXYZ(XYZ, methodIndex, ref bValue);
    }


    /// <summary>
    /// B = √Y × (chroma × a(φ) − 10) + correction factor, where chroma is ten times the xy distance
    /// from the white point and φ is the hue angle of that offset. It always returns true. Example:
    /// Y = 25, chroma 2 and a(φ) = 3 with index 0 give 5 × (6 − 10) + 19 = −1.
    /// </summary>
    private bool GetStandardColorDepthFromXYZ(double[] XYZ, int methodIndex, ref double bValue)
    {
      double[] xyY = new double[3];
      _calc.GetxyYFromXYZ(XYZ, ref xyY);

      double[] xyY0 = new double[3];
      // The white point's chromaticity is recomputed from the Calculator on every call.
      _calc.GetxyYFromXYZ(_calc.XYZ0, ref xyY0);

      double y = Math.Sqrt(XYZ[1]);
      double deltaX = xyY[0] - xyY0[0];
      double deltaY = xyY[1] - xyY0[1];
      double chroma = 10.00 * Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
      // Atan2 yields −180 to 180 degrees; the shift below maps this to 0 to 360 so it can be
      // matched against the ascending segment starts.
      double phi = (180.00 / Math.PI) * Math.Atan2(deltaY, deltaX);

      if (phi < 0)
        phi = phi + 360;

      double APhi = GetaPhi(phi, methodIndex);

      bValue = y * (chroma * APhi - 10) + _correctionFactors[methodIndex];

      return true;

    }

    /// <summary>
    /// Takes the last segment whose Phi0 is at most phi; since each list starts at 0, any phi from
    /// 0 to 360 finds one. Example for index 0 and phi 100: segment Phi0 60, scaled 0.4, so a =
    /// 3.973 + 1.51213×0.4 − 6.23596×0.16 + 3.89874×0.064 ≈ 3.830.
    /// </summary>
    private double GetaPhi(double phi, int methodIndex)
    {
      double aPhi = 0.0;

      List<PolynoomCoefficients> polynoomCoefficientsList = _coefficients_D65_10[methodIndex];
      PolynoomCoefficients polynomCoefficients = polynoomCoefficientsList[0];

      foreach (PolynoomCoefficients tempPolynoomCoefficients in polynoomCoefficientsList)
      {
         if (tempPolynoomCoefficients.Phi0 <= phi)
           polynomCoefficients = tempPolynoomCoefficients;
         else 
           break;
      }

      double scaledPhi = (phi - polynomCoefficients.Phi0) / 100.0;
      double scaledPhiSquare = scaledPhi * scaledPhi;

      aPhi = polynomCoefficients.APhi0 + (polynomCoefficients.K1 * scaledPhi) + (polynomCoefficients.K2 * scaledPhiSquare) + (polynomCoefficients.K3 * scaledPhiSquare * scaledPhi);

      return aPhi;
    }

    /// <summary>
    /// Builds the five lists; the Add order at the end fixes indices 0 to 4 and must stay aligned
    /// with _correctionFactors and GetMethodIndex.
    /// </summary>
    private static void LoadCoefficients()
    {
      List<PolynoomCoefficients> polynoomCoefficientsListBvalueFirstQuarter = new List<PolynoomCoefficients>();
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(1, 0.00, 2.250, 1.850340, 8.681150, -11.6328));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(2, 60.00, 3.973, 1.512130, -6.235960, 3.898740));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(3, 156.00, 3.127, -1.21851, 5.390380, -8.91809));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(4, 224.00, 1.987, -4.006960, -47.8125, 284.023));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(5, 240.00, 1.285, 7.426880, -17.5547, 8.955080));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(6, 268.00, 2.185, 0.822426, 0.741241, -2.73209));
      polynoomCoefficientsListBvalueFirstQuarter.Add(new PolynoomCoefficients(7, 340.00, 2.142, -1.03200, 8.056270, -0.828125));

      List<PolynoomCoefficients> polynoomCoefficientsListBvalueMinormalFirstQuarter = new List<PolynoomCoefficients>();
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(1, 0.00, 2.04, 1.80164, 9.15625, -12.6865));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(2, 52.00, 3.669, 1.44590, -3.590460, 2.000060));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(3, 140.00, 3.524, 1.218930, -8.803590, 7.202390));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(4, 196.00, 2.710, -.562195, -9.452640, 1.992190));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(5, 236.00, 1.101, -4.187350, 16.9717, 118.672));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(6, 252.00, 1.351, 7.984620, -9.832030, -14.2773));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(7, 276.00, 2.504, 1.549350, -3.910610, 1.621250));
      polynoomCoefficientsListBvalueMinormalFirstQuarter.Add(new PolynoomCoefficients(8, 340.00, 2.319, -2.578890, -4.038090, 50.0312));

      List<PolynoomCoefficients> polynoomCoefficientsListBvalueMaximumFirstQuarter = new List<PolynoomCoefficients>();
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(1, 0.00, 2.345, -0.634155, 11.2192, -7.883790));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(2, 52.00, 3.940, 2.405700, -4.966340, 2.477120));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(3, 148.00, 3.864, -1.28906, 1.005370, -3.893800));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(4, 224.00, 1.756, -4.939510, -20.8896, 188.117));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(5, 244.00, 1.438, 5.801150, -1.04980, -12.962900));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(6, 280.00, 2.785, 1.678510, -3.350520, 1.463810));
      polynoomCoefficientsListBvalueMaximumFirstQuarter.Add(new PolynoomCoefficients(7, 336.00, 2.932, -1.527100, -15.604500, 49.18360));

      List<PolynoomCoefficients> polynoomCoefficientsListBvalue300 = new List<PolynoomCoefficients>();
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(1, 0.00, 2.36, -3.051670, 11.086400, 30.080100));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(2, 28.00, 3.035, 8.938350, -15.294900, -9.64844));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(3, 56.00, 4.126800, -.280820, 5.083500, -1.574200));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(4, 96.00, 4.727100, 2.575280, -6.646510, 2.610050));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(5, 148.00, 4.636, -2.08720, .127930, -3.271970));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(6, 224.00, 1.687300, -5.801000, 28.7262, 27.2941));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(7, 244.00, 1.894500, 6.096100, -8.308590, 2.31348));
      polynoomCoefficientsListBvalue300.Add(new PolynoomCoefficients(8, 292.00, 3.162200, .668990, -3.245850, .796387));

      List<PolynoomCoefficients> polynoomCoefficientsListBvalue200 = new List<PolynoomCoefficients>();
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(1, 0.00, 5.680, -9.194580, -19.9785, 95.9844));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(2, 28.00, 3.646, -.990845, 12.063000, -1.349610));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(3, 80.00, 6.203, 14.1318, -49.8843, 56.0981));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(4, 120.00, 7.464, -1.578550, 1.258790, -4.226560));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(5, 208.00, 4.170, -8.990360, 23.0088, 15.7344));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(6, 232.00, 3.555, 4.269040, 215.078, -723.844));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(7, 248.00, 6.779, 10.6932, -40.9404, 58.8066));
      polynoomCoefficientsListBvalue200.Add(new PolynoomCoefficients(8, 280.00, 7.935, -.109528, .637939, -5.004520));

      _coefficients_D65_10.Add(polynoomCoefficientsListBvalueFirstQuarter);
      _coefficients_D65_10.Add(polynoomCoefficientsListBvalueMinormalFirstQuarter);
      _coefficients_D65_10.Add(polynoomCoefficientsListBvalueMaximumFirstQuarter);
      _coefficients_D65_10.Add(polynoomCoefficientsListBvalue300);
      _coefficients_D65_10.Add(polynoomCoefficientsListBvalue200);

    }
  }
}
