using System;
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Valviza.ColorCalculations.WeightTables;
using Matrix = JaltaVan.Valviza.ColorCalculations.Matrix;

namespace JaltaVan.Valviza.ColorCalculations
{
	/// <summary>
	/// This class implements the calculation of the Robustness of a colour formula.
	/// In the respective methods the weight tables to use are configurable.
	/// </summary>
	internal class RobustnessCalculator
	{
		#region Members

		private double _dosageStDeviation;
		private double _relDosageStDeviation;
		private bool[] _optional;
		private bool[] _excluded;

		private double[,] _Weights;
		private readonly double[] _Twhite = new double[3];
		private readonly double[] _Twhite_1_3 = new double[3];

		private double[,] _KValues;
		private double[,] _SValues;

		/// <summary>
		/// Both constructors overwrite this with count.
		/// </summary>
		private int _wavelengths = 16;
		private double _l;
		private double _c;

		Illuminants _illum = Illuminants.D65;
		Observers _obs = Observers.CIE10degree;

		// Saunderson
		private double _saundersonAlpha;      // Saunderson coefficient alpha = 1-r0 (=0.037)
		private double _saundersonK1;         // Saunderson coefficient (=0.5 based on Saunderson article)
		private double _saundersonK2;          // Saunderson coefficient (=0.5 based on Saunderson article)
		/// <summary>
		/// These are precomputed Saunderson terms. Only the constructors set them, together with
		/// the coefficients.
		/// </summary>
		private double _K1Alpha;
		private double _mK1_1mK2;

		// Data for the translucent Kubelka-Munk equation
		private double[] _SabsValues;
		private double[] _tlSaundersonCorrectedBackgroundReflectance;      // the saunderson corrected background of a translucent color
		private double _tlThickness;												 // the thickness of the film of a translucent color

		/// <summary>
		/// This calculator is reconfigured on every GetLabFromVolumes call, so it always follows
		/// this instance's illuminant, observer and Saunderson values.
		/// </summary>
		private Calculator _calcDosingError2000 = new Calculator();

		private static readonly double[] __hueWeighing = new double[3601];
		// Medical Color Matching XYZ=>LAB transformation (F-transform): Transposed Jacobian from FT to Lab at 100% white
		static readonly double[,] __FT2Lab = new double[3, 3];

		// Constants

		private static readonly double __oneThird = 1.0 / 3;

		private static readonly double __rad2deg = 180.0 / Math.PI;
		private static readonly double __deg2rad = Math.PI / 180.0;

		#endregion

		#region Constructor

		static RobustnessCalculator()
		{
			// some initializations
			for (var i = 0; i < 3600; ++i)
			{
				// The table has a 0.1 degree resolution. Entry i is the weighing at 0.1*i degrees,
				// averaged with the values 0.05 degrees to either side.
				var h = 0.1 * i;
				// averaged for rounding:
				__hueWeighing[i] = (HueWeighing(h - 0.05) + HueWeighing(h) + HueWeighing(h + 0.05)) / 3.0;
			}

			// This is the linear part of L* = 116*Ty - 16, a* = 500*(Tx - Ty) and b* = 200*(Ty -
			// Tz). The -16 offset cannot be held in the matrix, so it is subtracted after the
			// product. All other entries stay zero.
			__FT2Lab[0, 1] = 116.0;
			__FT2Lab[1, 0] = 500.0;
			__FT2Lab[1, 1] = -500.0;
			__FT2Lab[2, 1] = 200.0;
			__FT2Lab[2, 2] = -200.0;
		}

		/// <summary>
		/// Hue weighing function - used to determine the value at every angle in range from 0 to 360 degrees.
		/// </summary>
		private static double HueWeighing(double hueDegrees)
		{
			// This is the CMC hue term T. For 164 < h < 345 it is 0.56 + |0.2*cos(h+168)|, and
			// otherwise 0.36 + |0.4*cos(h+35)|. Example: h = 0 gives 0.36 + 0.4*0.819 = 0.688, and
			// h = 200 gives 0.56 + 0.2*0.990 = 0.758.
			return ((hueDegrees <= 164.0) || (hueDegrees >= 345.0)) ? (0.36 + Math.Abs(0.4 * Math.Cos((hueDegrees + 35.0) * __deg2rad))) : (0.56 + Math.Abs(0.2 * Math.Cos((hueDegrees + 168.0) * __deg2rad)));
		}

		/// <summary>
		/// Constructor with all parameters.
		/// </summary>
		/// <param name="weightTableType">Specifies whether the data-points or the intervals are used with Xfile data.</param>
		/// <param name="illuminant">Illuminant corresponding to offset-parameter.</param>
		/// <param name="observer">Observer corresponding to offset-parameter.</param>
		/// <param name="offset">Tablet-weights of illuminant-observer-combination for colors which 
		/// have no wavelength-offset at the moment, wavelength-offset is the difference between maximum
		/// reflectance of the color-spectrum and the wavelength where the weigh-tables have highest value.</param>
		/// <param name="step">Step-size of wavelengths.</param>
		/// <param name="count">Count of wavelengths.</param>
		/// <param name="dosageStDeviation">Used to calculate deviation when thickness is equal 0.</param>
		/// <param name="relDosageStDeviation">Used to calculate thickness deviation.</param>
		/// <param name="K">Absorption-values for the used runs.</param>
		/// <param name="S">Scattering-values for the used runs.</param>
		/// <param name="saundersonAlpha">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="saundersonK1">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="saundersonK2">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="CMCc">CMC-l:c-value. Default is 2.</param>
		/// <param name="CMCl">CMC-l:c-value. Default is 1.</param>
		/// <param name="optional">Tablet-flag which specifies whether tablet is used at least once or not.</param>
		/// <param name="excluded">Special tablet-flag which specifies whether tablet is excluded from color-formula or not. This flag is not supported yet.</param>
		internal RobustnessCalculator(WeightTableTypes weightTableType, Illuminants illuminant, Observers observer, int offset, int step, int count, double dosageStDeviation, double relDosageStDeviation, double[,] K, double[,] S, double saundersonAlpha, double saundersonK1, double saundersonK2, double CMCc, double CMCl, bool[] optional, bool[] excluded)
		{
			//***** Init data

			// Init Weights
			var cos = new double[count];
			var hue = new double[count];
			var lum = new double[count];
			double Tx = 0.0;
			double Ty = 0.0;
			double Tz = 0.0;

			// The table type is set on the provider type, not on this instance, so it stays in
			// effect for later table requests made elsewhere.
			WeightTableProvider.WeightTableType = weightTableType;
			// The enum member names themselves are the lookup keys for the tables.
			WeightTableProvider.GetWeightTables(illuminant.ToString(), observer.ToString(), offset, step, count, ref cos, ref hue, ref lum, ref Tx, ref Ty, ref Tz);

			// K and S must have at least count columns and one row for each volume passed later.
			_wavelengths = count;

			// Rows 0, 1 and 2 act as the X, Y and Z weights in Xsum = _Weights * SR.
			_Weights = new double[3, count];
			for (var i = 0; i < count; i++)
			{
				_Weights[0, i] = cos[i];
				_Weights[1, i] = hue[i];
				_Weights[2, i] = lum[i];
			}

			_Twhite[0] = Tx;
			_Twhite[1] = Ty;
			_Twhite[2] = Tz;

			// Precompute the 1/3 powers
			for (var i = 0; i < 3; i++)
			{
				// Stores Xw^(-1/3), so that X^(1/3) times it gives (X/Xw)^(1/3). A white value of
				// zero gives infinity here. Only the cube root is applied, with no separate branch
				// for very dark values.
				_Twhite_1_3[i] = Math.Pow(_Twhite[i], -__oneThird);
			}

			//	Std
			_dosageStDeviation = dosageStDeviation;
			_relDosageStDeviation = relDosageStDeviation;

			//	K, S
			_KValues = K;
			_SValues = S;

			//	Saunderson
			_saundersonAlpha = saundersonAlpha;
			_saundersonK1 = saundersonK1;
			_saundersonK2 = saundersonK2;
			_K1Alpha = saundersonK1 * saundersonAlpha;
			_mK1_1mK2 = (1.0 - saundersonK1) * (1.0 - saundersonK2);

			//	CMCl:c
			_l = CMCl;
			_c = CMCc;

			//	Data
			_optional = optional;
			_excluded = excluded;

			_illum = illuminant;
			_obs = observer;
		}

		/// <summary>
		/// Constructor without tablet-flags. This is the preferred version, because tablet-flags are not supported by this version yet.
		/// </summary>
		/// <param name="weightTableType">Specifies whether the data-points or the intervals are used with Xfile data.</param>
		/// <param name="illuminant">Illuminant corresponding to offset-parameter.</param>
		/// <param name="observer">Observer corresponding to offset-parameter.</param>
		/// <param name="offset">Tablet-weights of illuminant-observer-combination for colors which 
		/// have no wavelength-offset at the moment, wavelength-offset is the difference between maximum
		/// reflectance of the color-spectrum and the wavelength where the weigh-tables have highest value.</param>
		/// <param name="step">Step-size of wavelengths.</param>
		/// <param name="count">Count of wavelengths.</param>
		/// <param name="dosageStDeviation">Used to calculate deviation when thickness is equal 0.</param>
		/// <param name="relDosageStDeviation">Used to calculate thickness deviation.</param>
		/// <param name="K">Absorption-values for the used runs.</param>
		/// <param name="S">Scattering-values for the used runs.</param>
		/// <param name="saundersonAlpha">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="saundersonK1">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="saundersonK2">Saunderson-parameter for calculation of internal intensity of reflected lightbeams.</param>
		/// <param name="CMCc">CMC-l:c-value. Default is 2.</param>
		/// <param name="CMCl">CMC-l:c-value. Default is 1.</param>
		internal RobustnessCalculator(WeightTableTypes weightTableType, Illuminants illuminant, Observers observer, int offset, int step, int count, double dosageStDeviation, double relDosageStDeviation, double[,] K, double[,] S, double saundersonAlpha, double saundersonK1, double saundersonK2, double CMCc, double CMCl)
		{
			//	Init Weights
			var cos = new double[count];
			var hue = new double[count];
			var lum = new double[count];
			double Tx = 0.0;
			double Ty = 0.0;
			double Tz = 0.0;

			WeightTableProvider.WeightTableType = weightTableType;
			WeightTableProvider.GetWeightTables(illuminant.ToString(), observer.ToString(), offset, step, count, ref cos, ref hue, ref lum, ref Tx, ref Ty, ref Tz);

			_wavelengths = count;

			_Weights = new double[3, count];
			for (var i = 0; i < count; i++)
			{
				_Weights[0, i] = cos[i];
				_Weights[1, i] = hue[i];
				_Weights[2, i] = lum[i];
			}

			_Twhite[0] = Tx;
			_Twhite[1] = Ty;
			_Twhite[2] = Tz;

			// Precompute the 1/3 powers
			for (var i = 0; i < 3; i++)
			{
				_Twhite_1_3[i] = Math.Pow(_Twhite[i], -__oneThird);
			}

			//	Std
			_dosageStDeviation = dosageStDeviation;
			_relDosageStDeviation = relDosageStDeviation;

			//	K, S
			_KValues = K;
			_SValues = S;

			//	Saunderson
			_saundersonAlpha = saundersonAlpha;
			_saundersonK1 = saundersonK1;
			_saundersonK2 = saundersonK2;
			_K1Alpha = saundersonK1 * saundersonAlpha;
			_mK1_1mK2 = (1.0 - saundersonK1) * (1.0 - saundersonK2);

			//	CMCl:c
			_l = CMCl;
			_c = CMCc;

			_illum = illuminant;
			_obs = observer;
		}

		/// <summary>
		/// Define the used data for the translucent functions.
		/// </summary>
		public void InitForTranslucent(double[] Sabs, double[] saundersonCorrectedBackgroundReflectance, double thickness)
		{
			// The arrays are kept as given and need one value per wavelength.
			_SabsValues = Sabs;
			_tlSaundersonCorrectedBackgroundReflectance = saundersonCorrectedBackgroundReflectance;
			_tlThickness = thickness;
		}

		#endregion

		#region Functions

		/// <summary>
		/// Calculate the Robustness of the given colour formula.
		/// </summary>
		/// <param name="volumes">Volumes of the colour formula.</param>
		/// <returns>Robustness of the given colour formula.</returns>
		internal double CalculateRobustness(double[] volumes)
		{
			//	Init optionals when not set
			if (_optional == null)
			{
				_optional = new bool[volumes.Length];

				for (int i = 0; i < volumes.Length; i++)
				{
					_optional[i] = false;
				}
			}

			//	Init
			var calcConc = new double[volumes.Length];
			double stdButton = _dosageStDeviation;
			double thicknessStd = _relDosageStDeviation;

			for (var i = 0; i < volumes.Length; i++)
			{
				// Colorant 0 and optional colorants get only the relative spread; all others also
				// add the fixed dosage deviation. Example: volume 2.0, relative 0.01 and absolute
				// 0.05 give 0.02 versus 0.07.
				if (_optional[i] || i == 0)
				{
					calcConc[i] = volumes[i] * thicknessStd;
				}
				else
				{
					calcConc[i] = stdButton + volumes[i] * thicknessStd;
				}
			}

			//	Calculate
			return Robustness(volumes, calcConc);
		}


		/// <summary>
		/// Calculate the dosing error (dE2000) of the given colour formula.
		/// </summary>
		/// <param name="volumes">Volumes of the colour formula.</param>
		/// <returns>Dosing error of the given colour formula.</returns>
		internal double CalculateDosingErrordE2000(double[] volumes)
		{

			//	Init optionals when not set
			if (_optional == null)
			{
				_optional = new bool[volumes.Length];

				for (int i = 0; i < volumes.Length; i++)
				{
					_optional[i] = false;
				}
			}

			//	Init
			double dosingError = 0.0;

			//	Get lab of normal volumes
			double[] normalLab = GetLabFromVolumes(volumes);

			//	Get volumes with a single deviating colorant
			var calculatingVolumes = new double[volumes.Length];
			volumes.CopyTo(calculatingVolumes, 0);

			for (var i = 0; i < volumes.Length; i++)
			{
				// Reset previous volume
				if (i > 0) calculatingVolumes[i - 1] = volumes[i - 1];

				// Add deviation
				double dosingDeviation = 0.0;
				if (_optional[i] || i == 0)
					dosingDeviation = _relDosageStDeviation * volumes[i]; ;
				if (!_optional[i] && i > 0)
					dosingDeviation = _dosageStDeviation + _relDosageStDeviation * volumes[i];
				calculatingVolumes[i] = (volumes[i] + dosingDeviation);
				double lowDE = DosingError2000(calculatingVolumes, normalLab);

				// Substract deviation
				calculatingVolumes[i] = Math.Max(0.0, volumes[i] - dosingDeviation);
				double highDE = DosingError2000(calculatingVolumes, normalLab);

				// Average
				dosingError += (lowDE + highDE) / 2.0;
			}

			return dosingError;
		}

		private double DosingError2000(double[] calcVolumes, double[] normalLab)
		{
			// Caculate values for CalcLAB
			var calcLab = GetLabFromVolumes(calcVolumes);

			double dosingError2000dE = 0.0;
			_calcDosingError2000.GetdE2000FromLab(normalLab, calcLab, ref dosingError2000dE);

			return dosingError2000dE;

		}


		private double[] GetLabFromVolumes(double[] volumes)
		{
			//	Set observer & illum
			_calcDosingError2000.SetObservationConfig(_illum, _obs);
			// A count of 16 means 400-700 nm in 20 nm steps; any other count is given 10 nm steps,
			// which is 31 points. R is filled per wavelength, so the count must match this
			// geometry.
			_calcDosingError2000.SetObservationConfigReflectionGeometry(_illum, _obs, 400, (_wavelengths == 16) ? 20 : 10, 700);
			_calcDosingError2000.SetSaunderson(_saundersonAlpha, _saundersonK1, _saundersonK2);

			//	Get reflectances
			var R = new double[_wavelengths];

			// Once InitForTranslucent has set a non-null background, the translucent model is used
			// for every later call on this instance.
			if (_tlSaundersonCorrectedBackgroundReflectance == null)
			{
				// A zero correction is passed for every wavelength.
				_calcDosingError2000.GetTheoreticalReflectance(volumes, _KValues, _SValues, new double[_wavelengths], ref R);
			}
			else
			{
				_calcDosingError2000.GetTheoreticalTranslucentReflectance(volumes, _KValues, _SValues, _SabsValues, _tlSaundersonCorrectedBackgroundReflectance, _tlThickness, ref R);
			}

			//	Calculate XYZ
			var xyz = new double[3];
			_calcDosingError2000.GetXYZFromReflections(R, ref xyz);

			//	Calculate LAB
			var lab = new double[3];
			_calcDosingError2000.GetLabFromXYZ(xyz, ref lab);

			return lab;
		}


		/// <summary>
		/// Calculates the Robustness of the given concentrations (normal concentrations and spread around normal concentrations).
		/// </summary>
		/// <param name="conc">Normal concentrations.</param>
		/// <param name="sigmaConc">Concentrations spread.</param>
		/// <returns>Robustness value.</returns>
		private double Robustness(double[] conc, double[] sigmaConc)
		{
			// summed concentration of the colorant at each wavelength:
			var XX = new double[_wavelengths];
			var YY = new double[_wavelengths];
			var ConcCount = conc.Length;

			for (var InPos = 0; InPos < _wavelengths; InPos++)
			{
				double ABLoc = 0;
				double ABScatLoc = 0;
				for (var I = 0; I < ConcCount; I++)
				{
					ABLoc += conc[I] * _KValues[I, InPos];
					ABScatLoc += conc[I] * _SValues[I, InPos];
				}
				// A zero mixed K or S would divide by zero in r = XX/YY and in the K/XX and S/YY
				// terms below, so 1e-10 is substituted.
				if (ABLoc == 0)
					ABLoc = 0.0000000001;
				if (ABScatLoc == 0)
					ABScatLoc = 0.0000000001;
				XX[InPos] = ABLoc;
				YY[InPos] = ABScatLoc;
			}


			// Computation of the Jacobian of the reflectance to the concentrations (partial derivatives of reflectance per unit concentration)
			var RDerivative = new double[_wavelengths, conc.Length];
			var SR = new double[_wavelengths]; // Saunderson R for each wavelength
			for (var InPos = 0; InPos < _wavelengths; InPos++)
			{
				var r = XX[InPos] / YY[InPos];
				var srxyc = 0.0;
				// For large r the direct form 1 + r - sqrt(r^2 + 2r) subtracts two nearly equal
				// numbers. Expanding the square root gives 1/(2r) - 1/(2r^2) instead. Example: r =
				// 1e6 gives about 5.0e-7.
				if (r > 100000)
				{
					// r is now assumed to be infinite =>
					// limit of srxyc = 1 + r - sqrt(r^2 + 2r) converges to 0.5 - 0.5/r as r goes to infinity
					srxyc = 1 / (2 * r) - 1 / (2 * r * r);
				}
				else
				{
					srxyc = 1 + r - Math.Sqrt(r * r + 2 * r);
				}
				// SR is the Saunderson-corrected reflectance K1*alpha + (1-K1)(1-K2)*Rinf/(1 -
				// K2*Rinf), where Rinf is srxyc.
				var X = 1 / (1 - _saundersonK2 * srxyc); // considering in the multiple bounces
				SR[InPos] = _K1Alpha + _mK1_1mK2 * srxyc * X;
				// m is dSR/dr. It combines dRinf/dr = Rinf/(Rinf - 1 - r) with dSR/dRinf =
				// (1-K1)(1-K2)*X^2.
				var m = _mK1_1mK2 * X * X * (srxyc / (srxyc - 1 - r));

				for (var I = 0; I < conc.Length; I++)
				{
					// r*(S_I/YY - K_I/XX) has the size of the change of r = K/S per unit of
					// colorant I. A common sign does not affect DevT, which is quadratic in
					// RDerivative.
					RDerivative[InPos, I] = m * r * (_SValues[I, InPos] / YY[InPos] - _KValues[I, InPos] / XX[InPos]);
				}
			}

			// Covariance tensor of the concentrations S
			var DevC = new double[conc.Length, conc.Length];
			for (var I = 0; I < conc.Length; I++)
			{
				// Only the diagonal is filled, so dosing errors of different colorants are treated
				// as independent.
				DevC[I, I] = sigmaConc[I] * sigmaConc[I];
			}

			// DevT = RDerivative * DevC * RDerivative'
			var TempMat = new double[_wavelengths, conc.Length];
			Matrix.QMatrixDotDiagMatrix(RDerivative, _wavelengths, DevC, conc.Length, ref TempMat);
			var DevT = new double[_wavelengths, _wavelengths];
			Matrix.QMatrixDotMatrixTSymm(TempMat, _wavelengths, RDerivative, _wavelengths, conc.Length, ref DevT);

			// XYZ showed a linear relationship with each concentration
			var Xsum = new double[3];
			Matrix.QMatrixDotVector(_Weights, SR, ref Xsum);

			//Calculation of the sigma betwenn XYZ (i.e. absolute physical measurement)
			Matrix.MatrixDotMatrix(_Weights, 3, DevT, _wavelengths, _wavelengths, ref TempMat);
			var DevX = new double[3, 3];
			Matrix.QMatrixDotMatrixTSymm(TempMat, 3, _Weights, 3, _wavelengths, ref DevX);

			var Temp4 = new double[3];
			for (var i = 0; i < 3; i++)
			{
				Temp4[i] = Math.Pow(Xsum[i], __oneThird);
			}

			// Jacobian from X to T
			var J_X2T = new double[3, 3];
			for (var i = 0; i < 3; i++)
			{
				for (var j = 0; j < 3; j++)
				{
					if (i == j)
					{
						// The derivative of (X/Xw)^(1/3) with respect to X is
						// (1/3)*Xw^(-1/3)*X^(-2/3). A zero tristimulus sum makes this entry
						// infinite.
						J_X2T[i, j] = __oneThird * _Twhite_1_3[i] / (Temp4[i] * Temp4[i]);
					}
					else
					{
						J_X2T[i, j] = 0;
					}
				}
			}

			var Temp5 = new double[3, 3];
			Matrix.QMatrixDotMatrix(J_X2T, 3, DevX, 3, 3, ref Temp5);
			var DevT2 = new double[3, 3];
			Matrix.QMatrixDotMatrixT(Temp5, 3, J_X2T, 3, 3, ref DevT2);

			var Tmeans = new double[3];
			for (var i = 0; i < 3; i++)
			{
				Tmeans[i] = Temp4[i] * _Twhite_1_3[i];
			}

			var FTmeans = new double[3];
			Matrix.QMatrixDotVector(__FT2Lab, Tmeans, ref FTmeans);

			FTmeans[0] = FTmeans[0] - 16;

			// Variance on Medical Color Matching units
			Matrix.QMatrixDotMatrix(__FT2Lab, 3, DevT2, 3, 3, ref Temp5);
			var DevFT = new double[3, 3];
			Matrix.QMatrixDotMatrixTSymm(Temp5, 3, __FT2Lab, 3, 3, ref DevFT);

			// Synthesize 3rd axis and rotate variance matrix to given orientation in C*h space

			var Lstar = FTmeans[0];
			var a = FTmeans[1];
			var b = FTmeans[2];

			var Cstar = Math.Sqrt(a * a + b * b);

			// Rotates (a, b) onto the chroma and hue axes. Off-diagonal entries not written here
			// are still zero from the diagonal Jacobian above. At zero chroma the hue is
			// undefined, so the identity is kept.
			J_X2T[0, 0] = 1;

			if (Cstar != 0)
			{
				J_X2T[1, 1] = a / Cstar;
				J_X2T[1, 2] = b / Cstar;
				J_X2T[2, 1] = -b / Cstar;
				J_X2T[2, 2] = a / Cstar;
			}
			else
			{
				J_X2T[1, 1] = 1.0;
				J_X2T[2, 2] = 1.0;
			}

			Matrix.QMatrixDotMatrix(J_X2T, 3, DevFT, 3, 3, ref Temp5);
			var DevLCH = new double[3, 3];
			Matrix.QMatrixDotMatrixTSymm(Temp5, 3, J_X2T, 3, 3, ref DevLCH);

			// Mesurement conditions
			double K_L = (Lstar < 16) ? 0.511 : (0.040975 * Lstar / (1 + 0.01765 * Lstar));
			double K_C = 0.0638 * Cstar / (1 + 0.0131 * Cstar) + 0.638;

			double h;

			// Compute Hue angle
			if (a == 0)
			{
				h = (b > 0) ? 0.0 : 3.14159265;
			}
			else
			{
				h = Math.Atan(b / a);
				if (h < 0.0)
				{
					h += 3.14159265358979;
				}
				if (b < 0.0)
				{
					h += 3.14159265358979;
				}
			}

			// For a != 0 the two shifts put h in (0, 2*pi), so 10*h in degrees stays within
			// 0..3599 and entry 3600, which is never filled, is not reached. The cast truncates
			// toward zero; it does not round.
			var T = __hueWeighing[(int)(10 * h * __rad2deg)];

			var Cstar4 = Cstar * Cstar * Cstar * Cstar;
			// This is S_H = S_C*(F*T + 1 - F), with F = sqrt(C^4/(C^4 + 1900)).
			var K_H = K_C * ((T - 1) * Math.Sqrt(Cstar4 / (Cstar4 + 1900.0)) + 1);

			// Jacobian for sphere radius and normalization of axes

			for (var i = 0; i < 3; i++)
			{
				// Clears the rotation terms, so only the axis scaling below remains.
				for (var j = 0; j < 3; j++)
				{
					if (i != j)
					{
						J_X2T[i, j] = 0.0;
					}
				}
			}

			// Scales the axes by l*S_L, c*S_C and S_H, so SigmaM2 is in CMC(l:c) units. An l or c
			// of zero gives infinity.
			J_X2T[0, 0] = 1.0 / (_l * K_L);
			J_X2T[1, 1] = 1.0 / (_c * K_C);
			J_X2T[2, 2] = 1.0 / K_H;

			Matrix.QMatrixDotMatrix(J_X2T, 3, DevLCH, 3, 3, ref Temp5);
			var SigmaM2 = new double[3, 3];
			Matrix.QMatrixDotMatrixTSymm(Temp5, 3, J_X2T, 3, 3, ref SigmaM2);

			// Robustness of CMC 3 dimensional value, rest on the dE metric, i.e. self-refernece to normal values

			// Robustness actually just the trace of the covariance matrix (=volume of ellipsoid with radius 1/3) = like the metric tensor, but inverse:

			var trace = SigmaM2[0, 0] + SigmaM2[1, 1] + SigmaM2[2, 2];
			// Squared diagonal entries count twice and squared off-diagonal entries four times,
			// which equals 2*tr(SigmaM2*SigmaM2) for a symmetric matrix.
			var det = 2 * (SigmaM2[0, 0] * SigmaM2[0, 0] + SigmaM2[1, 1] * SigmaM2[1, 1] + SigmaM2[2, 2] * SigmaM2[2, 2]) + 4 * (SigmaM2[0, 1] * SigmaM2[0, 1] + SigmaM2[1, 2] * SigmaM2[1, 2] + SigmaM2[0, 2] * SigmaM2[0, 2]);

			// A NaN trace fails both comparisons and also ends in the -1 branch, so -1 marks any
			// result that is not a usable non-negative value.
			if (trace > 0)
			{
				var sqrtTrace = Math.Sqrt(trace);
				// The result is the second-order estimate of the mean of sqrt(Q) for a Gaussian
				// colour error with covariance SigmaM2. Here E[Q] = trace and Var[Q] = det, so
				// E[sqrt Q] is about sqrt(trace) - det/(8*trace^1.5). Example: SigmaM2 =
				// diag(1,1,1) gives trace 3, det 6 and 1.732 - 6/41.57 = 1.588.
				return sqrtTrace - det / (8d * sqrtTrace * sqrtTrace * sqrtTrace);
			}
			else if (trace == 0)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}

		#endregion
	}

}
