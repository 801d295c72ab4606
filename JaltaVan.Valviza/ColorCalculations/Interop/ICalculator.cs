/*
 * Declares the enumerations and the calculator contract for the color calculation interop layer.
 * The enums name RGB matrices, the weight-table source, illuminants, observers, the opacity basis
 * and error codes. ICalculator returns every calculated result through ref parameters, and a bool
 * return value on the color strength and standard color depth overloads. Its Set and Init members
 * take configuration such as wavelength geometry, Saunderson constants, weights, white point and
 * model data. The read-only properties at the end expose values with matching names.
 */
using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorCalculations.Interop
{
  /// <summary>
  /// Numbers are explicit, so the integer behind each preset stays fixed when members are
  /// reordered. Changing a number changes the value seen by any code that stores or passes it as an
  /// int.
  /// </summary>
  public enum RGBCalculationMatrices
  {
	TCC = 0,
	EasyRGB_1 = 1,
	EASYRGB_2 = 2,
	TU_Delft = 3,
	P_Bourke = 4,
	Vishnevsky = 5,
	/// <summary>
	/// User sits at 99, as in Illuminants and Observers, well apart from the numbered presets.
	/// </summary>
	User = 99
  }

	/// <summary>
	/// Read back through ICalculator.WeightTableType and passed to the dLab methods of IFinddEcmc.
	/// </summary>
	public enum WeightTableTypes
	{
		Internal = 0,
		External = 1
	}

	/// <summary>
	/// The LastErrorType property returns these values, with NoError at 0. Name prefixes group the
	/// codes by calculation area: ColorStrength_ holds codes 1 and 2, and Hiding_ holds codes 3 to
	/// 9.
	/// </summary>
	public enum LastErrorTypes
	{
		 NoError = 0,
		 ColorStrength_AllSaundersonCorrectedValuesLowerThanAlphaK1ForAllWavelenght = 1,
		 ColorStrength_CannotCalculatewithCurrentSaundersonSettings = 2,
		 Hiding_ReflectionCountNotEqual=3,
		 Hiding_NoFraction=4,
		 Hiding_MinFractionBGDiff=5,
		 Hiding_MaxAccuracyDiff=6,
		 Hiding_SaundersonCorrNotPossible=7,
		 Hiding_A_lessThanOne=8,
		 Hiding_KS_TooCloseToZero=9,
	}

	/// <summary>
	/// Accepted by SetObservationConfig and, per call, by GetContrastRatio, GetOpacity, GetdEcmc
	/// and GetMIcmc. The configured value is read back through Illumination.
	/// </summary>
	public enum Illuminants
	{
		D65 = 0,
		A = 1,
		TL84 = 2,
		CWF = 3,
		User = 99
	}

	/// <summary>
	/// Passed together with an Illuminants value wherever one is taken per call, and read back
	/// through the Observer property.
	/// </summary>
	public enum Observers
	{
		CIE2degree = 0,
		CIE10degree = 1,
		CIE2degreeSVO = 2,
		CIE10degreeSVO = 3,
		User = 99
	}

	/// <summary>
	/// Taken only by the longer InitHidingCalculator overload. Its two members name the dEcmc and
	/// dE2000 color differences.
	/// </summary>
	public enum OpacityBase
	{
		ColorDiffdEcmc = 0,
		ColorDiffdE2000 = 1
	}

	/// <summary>
	/// Array outputs are ref parameters, so an implementation may assign a new array to the
	/// caller's variable instead of filling the one passed in. Callers should read the variable
	/// after the call rather than keep an older reference.
	/// </summary>
	public interface ICalculator
	{
		/// <summary>
		/// One call yields five differences from two LCh triples. The argument order is sample,
		/// then imitation, as in the other sample and imitation methods here.
		/// </summary>
		void CalculateDiffsFromLCh(double[] LChSample, double[] LChImitation, ref double delta_a, ref double delta_b, ref double delta_C, ref double delta_h, ref double delta_Hab);
		void GetANGlossCorrection(double ANGlossUnits, ref double glossCorrection);
		void GetANGlossFromANGlossCorrection(double ANGlossCorrection, ref double ANGlossUnits);
		void GetANGlossFromDataColorGloss(double DCGlossUnits, ref double ANGlossUnits);
		void GetANSCESCIGloss(double deltaY, ref double ANGlossUnits);
		void GetANSCESCIGloss(double[] reflectionSCI, double[] reflectionSCE, ref double ANGlossUnits);
		void GetCMYFromCMYK(double[] CMYK, ref double[] CMY);
		void GetCMYFromRGB(int[] RGB, ref double[] CMY);
		void GetCMYFromRGB(byte[] RGB, ref double[] CMY);
		void GetCMYKFromCMY(double[] CMY, ref double[] CMYK);
		void GetColorInconstancy(double[] reflections, ref double colorInconstancy);
		/// <summary>
		/// Two forms: lists of reflectance curves with an averaged Lab result, or single curves
		/// with one dEcieLab value. Both return m by ref and use the bool result as their success
		/// signal.
		/// </summary>
		bool GetColorStrength(List<double[]> referenceReflectances, List<double[]> compareReflectances, ref double m, ref double[] averagedEcieLab);
		bool GetColorStrength(double[] referenceReflectance, double[] compareReflectance, ref double m, ref double dEcieLab);
		void GetContrastRatio(double[] volumes, Illuminants ill, Observers obs, ref double contrastRatio);
		/// <summary>
		/// Takes reflectances for both backgrounds. The ASTM, CIELAB and SIK variants below take
		/// XYZ or Lab that has already been computed, and the ISO variant also takes reflectances.
		/// </summary>
		void GetContrastRatio(ContrastRatioMethods method, double[] darkBgReflections, double[] lightBgReflections, ref double contrastRatio);
		void GetContrastRatioASTM(double[] darkBgXYZ, double[] lightBgXYZ, ref double contrastRatio);
		void GetContrastRatioCIELAB(double[] darkBgLab, double[] lightBgLab, ref double contrastRatio);
		void GetContrastRatioISO(double[] darkBgReflections, double[] lightBgReflections, ref double contrastRatio);
		void GetContrastRatioSIK(double[] darkBgXYZ, double[] lightBgXYZ, ref double contrastRatio);
		void GetDataColorGlossFromANGloss(double ANGlossUnits, ref double DCGlossUnits);
		void GetDataColorGlossFromANGlossCorrection(double ANGlossCorrection, ref double DCGlossUnits);
		void GetDataColorGlossFromGloss2014(double gloss2014Units, ref double dataColorGloss);
		void GetDataColorSCESCIGloss(double deltaY, ref double DataColorGlossUnits);
		void GetDataColorSCESCIGloss(double[] reflectionSCI, double[] reflectionSCE, ref double DataColorGlossUnits);
		void GetdE2000FromLab(double[] LabSample, double[] LabImitation, ref double dE2000);
		void GetdE2000FromLCh(double[] LChSample, double[] LChImitation, ref double dE2000);
		void GetdEab(double[] LCh1, double[] LCh2, ref double dEab);
		void GetdEabFromLab(double[] Lab1, double[] Lab2, ref double dEab);
		void GetdEcmc(double[] LChSample, double[] LChImitation, ref double dEcmc, double h);
		/// <summary>
		/// This overload takes an illuminant and an observer in place of the sample LCh that the
		/// first overload needs.
		/// </summary>
		void GetdEcmc(Illuminants illumuninant, Observers observer, double[] LChImitation, ref double dEcmc, double h);
		void GetDHUED65(double[] Lab, double[] LCh, ref double DHueD65);
		void GetDHUED65FomLab(double[] Lab1, double[] Lab2, ref double DHueD65);
		void GetDHUED65FromLCh(double[] LCh1, double[] LCh2, ref double DHueD65);
		void GetDosingErrordE2000(double[] volumes, ref double dosingErrordE2000);
		/// <summary>
		/// Returns all four geometry values in one call. Separate read-only properties with the
		/// same names also exist.
		/// </summary>
		void GetGeometry(ref int ReflectionCount, ref int FirstWavelength, ref int WavelengthInterval, ref int LastWavelength);
		void GetGloss2014(double dY, ref double gloss2014);
		void GetGloss2014FromDataColorGloss(double DCGlossUnits, ref double gloss2014Units);
		void GetGlossCorrectionUsingGloss2014(double gloss2014, ref double glossCorrection);
		void GetHunterFromXYZ(double[] XYZ, ref double[] HunterLab);
		void GetLabFromLCh(double[] LCh, ref double[] Lab);
		void GetLabFromXYZ(double[] XYZ, ref double[] Lab);
		void GetLChFromLab(double[] Lab, ref double[] LCh);
		void GetLuvFromXYZ(double[] XYZ, ref double[] Luv);
		void GetMIcmc(double[] LabSample1, double[] LabSample2, double[] LabImitation1, double[] LabImitation2, ref double MI);
		/// <summary>
		/// The first overload takes sample and imitation Labs for two conditions. This one takes
		/// two illuminants, one observer and only the two imitation Labs.
		/// </summary>
		void GetMIcmc(Illuminants illum1, Illuminants illum2, Observers obs, double[] LabImitation1, double[] labImitation2, ref double MI);
		void GetOpacity(double[] volumes, Illuminants ill, Observers obs, ref double opacity);
		/// <summary>
		/// Named as the reverse of GetSaundersonCorrectedReflectance. The alpha, K1 and K2 given to
		/// SetSaunderson are exposed as SaundersonAlpha, SaundersonK1 and SaundersonK2.
		/// </summary>
		void GetReversedSaundersonCorrectedReflectance(double[] correctedReflectance, ref double[] reflectance);
		void GetRGBFromCMY(double[] CMY, ref int[] RGB);
		void GetRGBFromCMY(double[] CMY, ref byte[] RGB);
		void GetRGBFromLAB(double[] dblLAB, ref byte[] RGB);
		void GetRGBFromXYZ(double[] XYZ, ref int[] RGB);
		void GetRGBFromXYZ(double[] XYZ, ref byte[] RGB);
		void GetRGBFromXYZ(double[] XYZ, RGBCalculationMatrices calcMatrix, ref int[] RGB);
		void GetRGBFromXYZ(double[] XYZ, RGBCalculationMatrices calcMatrix, ref byte[] RGB);
		void GetRobustness(double[] volumes, ref double robustness);
		void GetSaundersonCorrectedReflectance(double[] reflectance, ref double[] correctedReflectance);
		/// <summary>
		/// Every overload reports success through its bool result. The third adds threshold and
		/// maxIter, which the second does not take.
		/// </summary>
		bool GetStandardColorDepth(double[] reflectanceOrXYZ, ref double[] SCD);
		bool GetStandardColorDepth(double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods methods, ref double[] SCDs);
		bool GetStandardColorDepth(double[] reflectanceStandard, double[] reflectanceBatch, ColorStrengthMethods methods, double threshold, int maxIter, ref double[] SCDs);
		void GetSumKoverS(double[] reflectionsAsFractions, ref double sumKoverS);
		void GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, ref double[] reflections);
		/// <summary>
		/// Same inputs as the overload above, but this one also returns tempK and tempS by ref
		/// alongside the reflections.
		/// </summary>
		void GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, ref double[] tempK, ref double[] tempS, ref double[] reflections);
		/// <summary>
		/// The background reflectance parameter is named as already Saunderson corrected, unlike
		/// the plain reflectances taken elsewhere.
		/// </summary>
		void GetTheoreticalTranslucentReflectance(double[] volumes, double[,] K, double[,] S, double[] SAbs, double[] saundersonCorrectedBackgroundReflectance, double thickness, ref double[] reflections);
		void GetTintAstmE31315E1(double[] XYZ, ref double tintIndex);
		void GetWeights(ref double[] XWeights, ref double[] YWeights, ref double[] ZWeights);
		void GetWhitenessAstmE31315E1FromLCh(double[] LCh, ref double whitenessIndex);
		void GetWhitenessAstmE31315E1FromXYZ(double[] XYZ, ref double whitenessIndex);
		void GetWhitenessFromLab(double[] Lab, ref double whiteness);
		void GetWhitenessCieChinaFromXYZ(double[] XYZ, ref double wCie);
		void GetWhitenessCieChinaFromLab(double[] Lab, ref double wCie);
		void GetWhitenessR457(double[] reflectance, ref double R457);
		void GetxyYFromXYZ(double[] XYZ, ref double[] xyY);
		void GetXYZFromHunter(double[] HunterLab, ref double[] XYZ);
		void GetXYZFromLab(double[] Lab, ref double[] XYZ);
		void GetXYZFromLuv(double[] Luv, ref double[] XYZ);
		void GetXYZFromReflections(double[] reflections, ref double[] XYZ);
		void GetXYZFromRGB(int[] RGB, ref double[] XYZ);
		void GetXYZFromRGB(byte[] RGB, ref double[] XYZ);
		void GetXYZFromxyY(double[] xyY, ref double[] XYZ);
		void GetYellowessFromLab(double[] Lab, ref double yellowness);
		void GetYellownessAstmE31315E1FromLCh(double[] LCh, ref double yellownessIndex);
		void GetYellownessAstmE31315E1FromXYZ(double[] XYZ, ref double yellownessIndex);
		/// <summary>
		/// The Init methods take setup data that the matching Get calls do not take. For example,
		/// InitRobustnessCalculator receives K, S and the dosage deviations, while GetRobustness
		/// takes only volumes.
		/// </summary>
		void InitColorInconstancyCalculator(Illuminants illTest, Observers obsTest);
		void InitColorStrengthCalculator();
		void InitColorStrengthCalculator(double fromM, double toM, int maxIterations);
		void InitHidingCalculator(double[] darkBgReflections, double[] lightBgReflections, double filmThickness, double[,] kValues, double[,] sValues);
		/// <summary>
		/// The shorter overload omits backgroundCorrection and opacityBase. This one supplies both.
		/// </summary>
		void InitHidingCalculator(double[] darkBgReflections, double[] lightBgReflections, double filmThickness, double[,] kValues, double[,] sValues, BackgroundCorrection backgroundCorrection, OpacityBase opacityBase);
		void InitRobustnessCalculator(double[,] K, double[,] S, double dosageStDev, double relDosageStDev);
		/// <summary>
		/// Adds per-colorant flag arrays, optionals and excludeds, to the shorter overload.
		/// </summary>
		void InitRobustnessCalculator(double[,] K, double[,] S, double dosageStDev, double relDosageStDev, bool[] optionals, bool[] excludeds);
		void InitRobustnessCalculatorForTranslucent(double[] Sabs, double[] backgroundReflectance, double thickness);
		/// <summary>
		/// The three factors are exposed as K_l, K_c and K_h.
		/// </summary>
		void SetdE00Klch(double Kl, double Kc, double Kh);
		/// <summary>
		/// Exposed through the l and c properties.
		/// </summary>
		void Setlc(double l, double c);
		void SetObservationConfig(Illuminants illumination, Observers observer);
		/// <summary>
		/// Combines SetObservationConfig and SetReflectionGeometry in a single call.
		/// </summary>
		void SetObservationConfigReflectionGeometry(Illuminants illumination, Observers observer, int firstWavelength, int wavelengthInterval, int lastWavelength);
		void SetReflectionGeometry(int firstWavelength, int wavelengthInterval, int lastWavelength);
		void SetRGBMatrix(double[,] RGBMatrix, double divider);
		/// <summary>
		/// Also takes an inverse matrix, which the overload above does not. Both overloads take a
		/// divider.
		/// </summary>
		void SetRGBMatrix(double[,] RGBMatrix, double[,] invRGBMatrix, double divider);
		void SetSampleLChA10(double[] sampleLChA10);
		void SetSampleLChD6510(double[] sampleLChD6510);
		void SetSampleLChTL8410(double[] sampleLChTL8410);
		void SetSaunderson(double alpha, double K1, double K2);
		/// <summary>
		/// GetWeights returns the three weight arrays by ref.
		/// </summary>
		void SetWeights(double[] XWeights, double[] YWeights, double[] ZWeights);
		/// <summary>
		/// The white point is exposed through XYZ0.
		/// </summary>
		void SetWhitePoint(double[] XYZ);

		double c { get; }
		int FirstWavelength { get; }
		Illuminants Illumination { get; }
		double K_c { get; }
		double K_h { get; }
		double K_l { get; }
		double l { get; }
		LastErrorTypes LastErrorType { get; }
		int LastWavelength { get; }
		Observers Observer { get; }
		int ReflectionCount { get; }
		/// <summary>
		/// The only property here with a setter as well as a getter.
		/// </summary>
		RGBCalculationMatrices RGBCalculationMatrix { get; set; }
		double[] SampleLChA10 { get; }
		double[] SampleLChD6510 { get; }
		double[] SampleLChTL8410 { get; }
		double SaundersonAlpha { get; }
		double SaundersonK1 { get; }
		double SaundersonK2 { get; }
		int WavelengthInterval { get; }
		WeightTableTypes WeightTableType { get; }
		double[] XYZ0 { get; }
	}
}
