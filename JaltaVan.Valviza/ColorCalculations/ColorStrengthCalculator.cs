/*
 * Finds a color strength factor m that best matches comparison reflectance curves to reference
 * curves, paired by list index, using Kubelka-Munk K/S values. Calculate Saunderson-corrects the
 * comparison curves, turns them into K/S, and converts the reference curves to Lab. It then
 * searches m so that the summed CIELAB difference between each reference and its comparison scaled
 * by m is smallest. The private _success flag carries failure from one step to the next, and
 * ResetCalculator clears it at the start of each call. Failures reach the caller through the bool
 * result and LastErrorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
    internal class ColorStrengthCalculator
    {
        internal LastErrorTypes LastErrorType { get; private set; }

        /// <summary>
        /// Search stops once the step in m falls below this; it also sets the rounding of the
        /// results.
        /// </summary>
        private static readonly double _floatTolerance = 1e-6;
        /// <summary>
        /// Small offset that keeps reflectances strictly above alpha times K1 before Saunderson
        /// correction.
        /// </summary>
        private const double MinimumReflectance = 1e-10;

        /// <summary>
        /// Summed dE over all samples at m - step, m and m + step during the search.
        /// </summary>
        private class OptimizerState
        {
            internal double ValueLeft;
            internal double ValueMiddle;
            internal double ValueRight;
        }
        /// <summary>
        /// Used for the Saunderson correction, Lab conversion and dE for every curve, and for XYZ
        /// when a curve's length matches its reflection count.
        /// </summary>
        private readonly Calculator _calc16 = new Calculator();

        // needed to support CCM 31-102 recipes
        private readonly Calculator _calc31 = new Calculator();

        /// <summary>
        /// Bounds of the allowed m range; the search result must lie more than one step inside
        /// them.
        /// </summary>
        private readonly double _loopMFrom;
        private readonly double _loopMTo;

        private readonly double _maxIterations;

        private bool _success;

        /// <summary>
        /// Both calculators get the same Saunderson constants so that 16- and 31-point curves are
        /// corrected alike.
        /// </summary>
        internal ColorStrengthCalculator(double saundersonAlpha, double saundersonK1, double saundersonK2, double loopMFrom, double loopMTo, double maxIterations)
        {
            _loopMFrom = loopMFrom;
            _loopMTo = loopMTo;
            _maxIterations = maxIterations;

            _calc16.SetSaunderson(saundersonAlpha, saundersonK1, saundersonK2);
            _calc31.SetSaunderson(saundersonAlpha, saundersonK1, saundersonK2);
            _calc31.SetReflectionGeometry(400, 10, 700);
        }

        internal bool Calculate(List<double[]> refReflectances, List<double[]> compReflectances, out double[] expecteddECieLabs,
            out double colorStrength)
        {
            // Clears any failure left by an earlier call; later steps only ever set _success to
            // false.
            ResetCalculator();

            // Outputs start as +infinity per sample and NaN strength, and stay so if correction or
            // the search fails.
            expecteddECieLabs = new double[refReflectances.Count];

            for (int i = 0; i < expecteddECieLabs.Length; i++)
            {
                expecteddECieLabs[i] = double.PositiveInfinity;
            }

            colorStrength = double.NaN;

            List<double[]> temp = CorrectReflectances(compReflectances);

            if (_success)
            {
                // From here on the comparison list is only complete because _success is true; on
                // failure CorrectReflectances stops early.
                List<double[]> kOverSComp = GetKOverSValues(temp);

                List<double[]> refLabs = GetLabValues(refReflectances);

                double averagedECieLab;
                colorStrength = OptimizeM(refLabs, kOverSComp, out averagedECieLab);

                for (int i = 0; i < refLabs.Count; i++)
                {
                    // Per-sample dE at the found m. If the search failed, colorStrength is
                    // +infinity and these values follow from it.
                    expecteddECieLabs[i] = CalculatedECieLab(colorStrength, refLabs[i], kOverSComp[i]);
                }
            }
            else
            {
                LastErrorType = LastErrorTypes.ColorStrength_AllSaundersonCorrectedValuesLowerThanAlphaK1ForAllWavelenght;
            }

            return _success;
        }

        private void ResetCalculator()
        {
            _success = true;
            LastErrorType = LastErrorTypes.NoError;
        }

        /// <summary>
        /// Searches m by comparing summed dE at three probes. If the middle probe is lowest, the
        /// step is halved around it. Otherwise the window slides one step toward the lower side and
        /// only the new edge value is computed. With range 0 to 4, m starts at 2 with step 2,
        /// probing 0, 2 and 4. If left and right are equal and the middle is not lowest, nothing
        /// changes and the loop runs until _maxIterations.
        /// </summary>
        private double OptimizeM(IList<double[]> refLabs, IList<double[]> kOverSComp, out double expecteddECieLab)
        {
            double result = double.PositiveInfinity;

            int iterations = 0;
            bool toleranceFound = false;

            double mCurrent = (_loopMTo - _loopMFrom)/2;

            double mStep = mCurrent;

            OptimizerState state = GetStartState(refLabs, kOverSComp, mCurrent, mStep);

            while (!toleranceFound && iterations < _maxIterations)
            {
                // Middle is a local minimum of the three probes, so narrow in on it.
                if (state.ValueMiddle < state.ValueLeft && state.ValueMiddle < state.ValueRight)
                {
                    mStep /= 2;
                    // UpdateState adds to the fields, so the outer values are zeroed before being
                    // recomputed at the new step.
                    state.ValueLeft = 0;
                    state.ValueRight = 0;
                    UpdateState(refLabs, kOverSComp, mCurrent, mStep, state, true, false, true);
                }
                else
                {
                    if (state.ValueLeft < state.ValueRight)
                    {
                        mCurrent -= mStep;
                        // Shift left by one step: old middle becomes right, old left becomes
                        // middle, and only the new left is computed.
                        state.ValueRight = state.ValueMiddle;
                        state.ValueMiddle = state.ValueLeft;
                        state.ValueLeft = 0;
                        UpdateState(refLabs, kOverSComp, mCurrent, mStep, state, true, false, false);
                    }
                    else
                    {
                        if (state.ValueLeft > state.ValueRight)
                        {
                            mCurrent += mStep;

                            state.ValueLeft = state.ValueMiddle;
                            state.ValueMiddle = state.ValueRight;
                            state.ValueRight = 0;
                            UpdateState(refLabs, kOverSComp, mCurrent, mStep, state, false, false, true);
                        }
                    }
                }

                toleranceFound = mStep < _floatTolerance;

                iterations += 1;
            }

            // Accepted only if the step converged and m is more than one step away from both range
            // bounds; otherwise m is treated as not found.
            if (toleranceFound && _loopMTo - mCurrent > mStep && mCurrent - _loopMFrom > mStep)
            {
                // With _floatTolerance 1e-6 this rounds to 6 - 1 = 5 decimals. The summed middle
                // dE is divided by the sample count to give an average.
                expecteddECieLab = Math.Round(state.ValueMiddle, ((int)(Math.Log10(_floatTolerance) * -1) - 1))/refLabs.Count;
                result = Math.Round(mCurrent, (int)(Math.Log10(_floatTolerance) * -1) - 1);
            }
            else
            {
                expecteddECieLab = double.NaN;
                LastErrorType = LastErrorTypes.ColorStrength_CannotCalculatewithCurrentSaundersonSettings;

                // Failure leaves result at +infinity and marks the whole Calculate call as failed.
                _success = false;
            }
            return result;
        }

        /// <summary>
        ///     this is more memory friendly than calculating the complete list with m at m-1, m and m+1 and choose the correct m
        ///     afterwards
        /// </summary>
        private void UpdateState(IList<double[]> refLabs, IList<double[]> kOverSComp, double m, double step, OptimizerState state, bool doLeft, bool doMiddle, bool doRight)
        {
            // Adds into the state rather than assigning, so callers must zero any field they ask
            // to be recomputed.
            for (int i = 0; i < refLabs.Count; i++)
            {
                if (doLeft)
                {
                    state.ValueLeft += CalculatedECieLab(m - step, refLabs[i], kOverSComp[i]);
                }
                if (doMiddle)
                {
                    state.ValueMiddle += CalculatedECieLab(m, refLabs[i], kOverSComp[i]);
                }
                if (doRight)
                {
                    state.ValueRight += CalculatedECieLab(m + step, refLabs[i], kOverSComp[i]);
                }
            }
        }

        /// <summary>
        ///     this is more memory friendly than calculating the complete list with m at m-1, m and m+1 and choose the correct m
        ///     afterwards
        /// </summary>
        private OptimizerState GetStartState(IList<double[]> refLabs, IList<double[]> kOverSComp, double m, double step)
        {
            // A new state starts at zero, so all three sums are computed from scratch.
            OptimizerState result = new OptimizerState();

            UpdateState(refLabs, kOverSComp, m, step, result, true, true, true);

            return result;
        }

        private static List<double[]> GetKOverSValues(IList<double[]> reflectancesCompCorrected)
        {
            List<double[]> result = new List<double[]>();

            for (int j = 0; j < reflectancesCompCorrected.Count; j++)
            {
                int wavelenghtCount = reflectancesCompCorrected[j].Length;

                double[] kOverS = new double[wavelenghtCount];

                for (int i = 0; i < wavelenghtCount; i++)
                {
                    // Kubelka-Munk K/S = (1 - R)^2 / (2R); for R = 0.5 this is 0.25 / 1 = 0.25. R
                    // of zero would divide by zero.
                    kOverS[i] = ((reflectancesCompCorrected[j][i] - 1)*(reflectancesCompCorrected[j][i] - 1))/(2*reflectancesCompCorrected[j][i]);
                }

                result.Add(kOverS);
            }
            return result;
        }

        /// <summary>
        /// Note that values at or below alpha times K1 are raised inside the caller's own arrays
        /// before correction. Correction stops at the first curve that fails the check, leaving the
        /// list short and _success false.
        /// </summary>
        private List<double[]> CorrectReflectances(IList<double[]> compReflectances)
        {
            List<double[]> result = new List<double[]>();

            foreach (double[] reflectance in compReflectances)
            {
                int wavelenghtCount = reflectance.Length;

                double alphaK1 = _calc16.SaundersonAlpha*_calc16.SaundersonK1;

                for (int j = 0; j < wavelenghtCount; j++)
                {
                    // to prevent divide by zero in calculater

                    if (reflectance[j] - alphaK1 <= 0)
                    {
                        reflectance[j] = alphaK1 + MinimumReflectance;
                    }
                }

                var corrected = new double[wavelenghtCount];

                _calc16.GetSaundersonCorrectedReflectance(reflectance, ref corrected);

                // A curve fails only when every corrected value is at or below alpha times K1 plus
                // the offset.
                if (!CheckCorrectedReflectance(alphaK1, corrected))
                {
                    _success = false;
                    break;
                }

                result.Add(corrected);
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as any value is above the threshold; an empty array returns false.
        /// </summary>
        private bool CheckCorrectedReflectance(double alphaK1, double[] reflectance)
        {
            bool failed = true;

            foreach (double value in reflectance)
            {
                if (value > alphaK1 + MinimumReflectance)
                {
                    failed = false;
                    break;
                }
            }
            return !failed;
        }

        private List<double[]> GetLabValues(IList<double[]> reflectances)
        {
            return reflectances.Select(GetLab).ToList();
        }

        /// <summary>
        /// Predicts the comparison curve at strength m and returns its CIELAB dE from the reference
        /// Lab. K/S is scaled by m and turned back into reflectance with R = 1 + KS - sqrt(KS^2 +
        /// 2KS). For KS = 0.25 this gives 1.25 - 0.75 = 0.5, so m = 1 returns the corrected curve
        /// that produced that K/S. The result is then un-corrected by reverse Saunderson before
        /// Lab.
        /// </summary>
        private double CalculatedECieLab(double m, double[] labRef, double[] kOverSComp)
        {
            double[] expectedReflectances = new double[kOverSComp.Length];
            double[] expectedCorrectedReflectances = new double[kOverSComp.Length];

            for (int i = 0; i < kOverSComp.Length; i++)
            {
                expectedReflectances[i] = 1 + m*kOverSComp[i] - Math.Sqrt(m*kOverSComp[i]*m*kOverSComp[i] + 2*m*kOverSComp[i]);
            }

            _calc16.GetReversedSaundersonCorrectedReflectance(expectedReflectances, ref expectedCorrectedReflectances);
            // for Lab-calculation this is important to use the correct calculater (16 or 31 point)
            double[] compLab = GetLab(expectedCorrectedReflectances);

            double result = 0;
            _calc16.GetdEabFromLab(labRef, compLab, ref result);
            return result;
        }

        /// <summary>
        /// Picks the calculator whose wavelength count matches the curve. Any length other than
        /// _calc16's goes to _calc31, which is set up for 400 to 700 in steps of 10. Lab is always
        /// taken with _calc16.
        /// </summary>
        private double[] GetLab(double[] reflectance)
        {
            double[] xyz = new double[3];

            if (reflectance.Length == _calc16.ReflectionCount)
            {
                _calc16.GetXYZFromReflections(reflectance, ref xyz);
            }
            else
            {
                _calc31.GetXYZFromReflections(reflectance, ref xyz);
            }
            double[] lab = new double[3];

            _calc16.GetLabFromXYZ(xyz, ref lab);
            return lab;
        }
    }
}
