/*
 * Finds a starting vector of colorant amounts that meets per-colorant lower and upper bounds and
 * lower and upper bounds on the total. StartingPoint first tries to repair the caller's amounts in
 * place by clamping and rescaling them (SmartStart2, judged by IsValid). If that fails or is not
 * requested, it builds a new vector by moving every colorant the same fraction between its bounds
 * (FeasibleStartingPoint, finished by MakeValid). All steps read the bound arrays and sum bounds,
 * which are set through properties after construction and must be filled before StartingPoint is
 * called.
 */
using JaltaVan.VALTETIA.Acropolis.Engine.Mathematics;
using System;

namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO
{
    internal class BoundConstraints
    {
        /// <summary>
        /// Tolerance for inconsistent per-colorant bounds, for the empty alpha range, and for the
        /// sum-bound test when the bound totals coincide in FeasibleStartingPoint.
        /// </summary>
        const double ETA = 1e-14;
        /// <summary>
        /// Tolerance for clamping alpha to [0, 1] and for snapping amounts onto a bound in
        /// MakeValid.
        /// </summary>
        const double ROUNDOFFERROR = 1e-13;
        double[] _lowerBounds;
        bool[] _lowerBoundIsPhysicalBound;
        double[] _upperBounds;
        double _lowerSumBound;
        double _upperSumBound;

        /// <summary>
        /// Position of the start inside the feasible alpha range: 0 gives its low end and 1 its
        /// high end. Values outside 0..1 can push alpha past [0, 1], where it is clamped or
        /// rejected.
        /// </summary>
        double _initialFraction;

        /// <summary>
        /// Bound arrays start as nrColorants zeros and the sum bounds start at zero, so callers
        /// must set them through the properties.
        /// </summary>
        internal BoundConstraints(int nrColorants, double initialFraction)
        {
            if (nrColorants <= 0)
            {
                throw new ArgumentOutOfRangeException("nrColorants");
            }
            _lowerBounds = new double[nrColorants];
            _lowerBoundIsPhysicalBound = new bool[nrColorants];
            _upperBounds = new double[nrColorants];
            _initialFraction = initialFraction;
        }

        internal bool[] LowerBoundIsPhysicalBound
        {
            get { return _lowerBoundIsPhysicalBound; }
            set { _lowerBoundIsPhysicalBound = value; }
        }

        /// <summary>
        /// Setting a bound array replaces it, so its length may differ from nrColorants;
        /// FeasibleStartingPoint sizes its result by LowerBounds.
        /// </summary>
        internal double[] LowerBounds
        {
            get { return _lowerBounds; }
            set { _lowerBounds = value; }
        }

        internal double[] UpperBounds
        {
            get { return _upperBounds; }
            set { _upperBounds = value; }
        }

        internal double LowerSumBound
        {
            get { return _lowerSumBound; }
            set { _lowerSumBound = value; }
        }

        internal double UpperSumBound
        {
            get { return _upperSumBound; }
            set { _upperSumBound = value; }
        }

        /// <summary>
        /// Amounts is the caller's array, adjusted in place, when the smart start works, and
        /// otherwise the array from FeasibleStartingPoint. SmartStart2 edits the caller's array
        /// even when it fails. If the sum bounds are crossed, FeasibleStartingPoint returns before
        /// allocating, and Amounts is then the caller's array.
        /// </summary>
        internal InitializeAmountsResult StartingPoint(double[] amounts, bool smartStart)
        {
            InitializeAmountsResult result = new InitializeAmountsResult(false, false);

            if (smartStart)
            {
                if (SmartStart2(amounts))
                {
                    result.SmartStartSuccesfull = true;
                    result.Succeeded = true;
                }
                else
                {
                    result.Succeeded = FeasibleStartingPoint(ref amounts);
                    result.SmartStartSuccesfull = false;
                }
            }
            else
            {
                result.Succeeded = FeasibleStartingPoint(ref amounts);
                result.SmartStartSuccesfull = false;
            }
            result.Amounts = amounts;
            return result;
        }

        /// <summary>
        /// Clamps each non-negative entry into its bounds and, if no entry is negative and the
        /// total is outside the sum bounds, shifts the free colorants to meet the sum bound.
        /// IsValid gives the verdict, so a rescale that breaks a per-colorant bound makes this
        /// return false.
        /// </summary>
        bool SmartStart2(double[] amounts)
        {
            bool negativeValues;

            if (amounts.Length > _lowerBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }
            if (amounts.Length > _upperBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            // Negative entries are left as they are and turn off the sum correction below.
            negativeValues = false;
            for (int i = 0; i < amounts.Length; i++)
            {
                if (amounts[i] >= 0)
                {
                    if (amounts[i] < _lowerBounds[i])
                    {
                        amounts[i] = _lowerBounds[i];
                    }
                    if (amounts[i] > _upperBounds[i])
                    {
                        amounts[i] = _upperBounds[i];
                    }
                }
                else
                {
                    negativeValues = true;
                }
            }

            if (!negativeValues)
            {
                double sum = 0.0;
                double diff = 0.0;

                sum = Matrix.VectorElementSum2(amounts, 0);
                if (sum < _lowerSumBound)
                {
                    // For positive bounds, the target sits a relative 1e-14 inside the sum bound.
                    diff = _lowerSumBound * (1 + 1e-14) - sum;
                }
                else if (sum > _upperSumBound)
                {
                    diff = _upperSumBound * (1 - 1e-14) - sum;
                }
                else
                {
                    diff = 0;
                }
                if (diff != 0)
                {
                    // Only colorants whose lower bound is below their upper bound may move; fixed
                    // ones keep their clamped amount.
                    double sumWithoutFixed = 0.0;
                    double sumLowerBoundsWithoutFixed = 0.0;
                    for (int i = 0; i < amounts.Length; i++)
                    {
                        if (_lowerBounds[i] < _upperBounds[i])
                        {
                            sumWithoutFixed += amounts[i];
                            sumLowerBoundsWithoutFixed += _lowerBounds[i];
                        }
                    }
                    // If every free colorant is at its lower bound there is no excess to scale,
                    // and the amounts stay as clamped.
                    if (sumWithoutFixed != sumLowerBoundsWithoutFixed)
                    {
                        // Each free amount changes by the same fraction of its excess over its
                        // lower bound, so the total changes by exactly diff. Example: lower bounds
                        // 0, amounts 2 and 3 and a lower sum bound of 10 give diff about 5,
                        // fraction 1, and amounts 4 and 6.
                        double fraction = diff / (sumWithoutFixed - sumLowerBoundsWithoutFixed);

                        for (int i = 0; i < amounts.Length; i++)
                        {
                            if (_lowerBounds[i] < _upperBounds[i])
                            {
                                amounts[i] = amounts[i] + fraction * (amounts[i] - _lowerBounds[i]);
                            }
                        }
                    }
                }
            }

            return IsValid(amounts);
        }

        /// <summary>
        /// The per-colorant test is strict with no tolerance, but the total may miss the sum bounds
        /// by a relative 1e-13. Every entry is checked even after a failure is found.
        /// </summary>
        bool IsValid(double[] amounts)
        {
            bool result = true;
            double sum = 0.0;

            if (amounts.Length > _lowerBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }
            if (amounts.Length > _upperBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }
            for (int i = 0; i < amounts.Length; i++)
            {
                if (amounts[i] < _lowerBounds[i] || amounts[i] > _upperBounds[i])
                {
                    result = false;
                }
                sum += amounts[i];
            }

            // Check the sum bounds.
            if (sum * 1.0000000000001 < _lowerSumBound || sum * 0.9999999999999 > _upperSumBound)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sets every colorant the same fraction alpha between its lower and upper bound, so the
        /// total is sumLowerBounds + alpha * (sumUpperBounds - sumLowerBounds). Alpha is limited to
        /// [0, 1] and to the range that keeps that total within the sum bounds. Returns false when
        /// the bounds contradict each other. The caller's reference is replaced only after the
        /// sum-bound check at the top.
        /// </summary>
        bool FeasibleStartingPoint(ref double[] amounts)
        {
            double sumLowerBounds = 0.0;
            double sumUpperBounds = 0.0;
            int n;
            int i;
            double alphaLow, alphaHigh;
            double alpha;

            if (_lowerSumBound > _upperSumBound)
            {
                return false;
            }
            sumLowerBounds = Matrix.VectorElementSum2(_lowerBounds, 0);
            sumUpperBounds = Matrix.VectorElementSum2(_upperBounds, 0);

            n = _lowerBounds.Length;
            amounts = new double[n];
            for (i = 0; i < n; i++)
            {
                if (_lowerBounds[i] - _upperBounds[i] > ETA)
                {
                    return false;
                }
            }

            alphaLow = 0.0;
            alphaHigh = 1.0;

            // When the bound totals coincide, alpha cannot change the total, so the midpoint is
            // taken and only the fixed total is checked against the sum bounds.
            if (Math.Abs(sumLowerBounds - sumUpperBounds) < ETA)
            {
                alphaLow = 0.5;
                alphaHigh = 0.5;

                if (_lowerSumBound > sumLowerBounds + alphaHigh * (sumUpperBounds - sumLowerBounds) + ETA ||
                    sumLowerBounds + alphaHigh * (sumUpperBounds - sumLowerBounds) > _upperSumBound + ETA)
                {
                    return false;
                }
            }
            else
            {
                // Narrows [0, 1] to the alphas whose total lies within the sum bounds. Example:
                // two colorants with bounds 0..10 and sum bounds 5..15 give alphaLow 0.25 and
                // alphaHigh 0.75. With initialFraction 0.5, alpha is 0.5 and each amount is 5.
                if ((_lowerSumBound - sumLowerBounds) / (sumUpperBounds - sumLowerBounds) > alphaLow)
                {
                    alphaLow = (_lowerSumBound - sumLowerBounds) / (sumUpperBounds - sumLowerBounds);
                }
                if ((_upperSumBound - sumLowerBounds) / (sumUpperBounds - sumLowerBounds) < alphaHigh)
                {
                    alphaHigh = (_upperSumBound - sumLowerBounds) / (sumUpperBounds - sumLowerBounds);
                }
            }
            // An empty alpha range means the sum bounds cannot be met inside the per-colorant
            // bounds.
            if (alphaLow > alphaHigh + ETA)
            {
                return false;
            }
            alpha = alphaLow + _initialFraction * (alphaHigh - alphaLow);
            // Alpha just outside [0, 1] from rounding is clamped; anything further outside is a
            // failure.
            if (alpha > 1.0)
            {
                if (alpha > 1.0 + ROUNDOFFERROR)
                {
                    return false;
                }
                alpha = 1.0;
            }
            if (alpha < 0.0)
            {
                if (alpha < -ROUNDOFFERROR)
                {
                    return false;
                }
                else
                {
                    alpha = 0.0;
                }
            }
            for (i = 0; i < n; i++)
            {
                amounts[i] = _lowerBounds[i] + alpha * (_upperBounds[i] - _lowerBounds[i]);
            }

            // MakeValid removes rounding drift from the interpolation and gives the final verdict.
            return MakeValid(amounts);
        }

        /// <summary>
        /// Like IsValid, but an entry within ROUNDOFFERROR outside a bound is snapped onto it in
        /// place. A larger violation makes the result false and leaves the entry unchanged. The sum
        /// test uses the snapped values.
        /// </summary>
        bool MakeValid(double[] amounts)
        {
            bool result = true;
            double sum = 0.0;

            if (amounts.Length > _lowerBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }
            if (amounts.Length > _upperBounds.Length)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            for (int i = 0; i < amounts.Length; i++)
            {
                if (amounts[i] < _lowerBounds[i])
                {
                    if (amounts[i] < _lowerBounds[i] - ROUNDOFFERROR)
                    {     // It is more than round off error less.
                        result = false;
                    }
                    else
                    {
                        amounts[i] = _lowerBounds[i];
                    }
                }
                if (amounts[i] > _upperBounds[i])
                {
                    if (amounts[i] > _upperBounds[i] + ROUNDOFFERROR)
                    {   // It is more than round off error greater
                        result = false;
                    }
                    else
                    {
                        amounts[i] = _upperBounds[i];
                    }
                }
                sum = sum + amounts[i];
            }

            // Check the sum bounds.
            if (sum * 1.0000000000001 < _lowerSumBound || sum * 0.9999999999999 > _upperSumBound)
            {
                result = false;
            }

            return result;
        }
    } //class
} //namespace
