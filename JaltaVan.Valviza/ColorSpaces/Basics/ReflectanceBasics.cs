/*
 * Predicts a reflectance curve for a colorant mix with Kubelka-Munk and the Saunderson correction.
 * Each colorant's K and S values are weighted by its volume and summed per column. The mixed K/S
 * ratio gives the infinite-thickness reflectance. Saunderson's formula plus a per-column
 * correction then gives each value, and the values are passed to ReflectionCurve with the given
 * offset and step.
 */
using JaltaVan.Valviza.ColorSpaces.Basics.Interfaces;
using System;
using System.Linq;

namespace JaltaVan.Valviza.ColorSpaces.Basics
{
    public class ReflectanceBasics : IReflectanceBasics
    {
        /// <summary>
        /// K-S calculation based on Saunderson equations. This algorithm calculates a Reflection color based on the provided volumes.
        /// </summary>
        /// <param name="volumes"></param>
        /// <param name="K"></param>
        /// <param name="S"></param>
        /// <param name="dRCorrections"></param>
        /// <param name="offset"></param>
        /// <param name="step"></param>
        /// <param name="saundersonAlpha"></param>
        /// <param name="saundersonK1"></param>
        /// <param name="saundersonK2"></param>
        /// <returns>Calculated Reflectance</returns>
        public ReflectionCurve GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, int offset = 400, int step = 20, double saundersonAlpha = 1, double saundersonK1 = .04, double saundersonK2 = .49)
        {
            // Establish the saunderson constants
            var e = saundersonAlpha * saundersonK1;
            // With defaults, e = 0.04 and f = 0.96 × 0.51 = 0.4896.
            var f = (1 - saundersonK1) * (1 - saundersonK2);
            double r_inf;

            var retVal = new double[] { };

            var ky = volumes.Length;
            // K has one row per volume, so kx is its column count; volumes must be non-empty or
            // the integer division throws, and S and dRCorrections need at least kx columns and
            // entries.
            var kx = K.Length / ky;

            var krk = new double[kx];
            var srk = new double[kx];
            
            for (var k = 0; k < kx; k++)
            {
                var tmpKValue = 0.0;
                var tmpSValue = 0.0;
                for (var y = 0; y < ky; y++)
                {
                    tmpKValue += volumes[y] * K[y, k];
                    tmpSValue += volumes[y] * S[y, k];
                }
                krk[k] = tmpKValue;
                srk[k] = tmpSValue;
            }
            for (var j = 0; j < krk.Length; j++)
            {
                double q = 0;
                // These branches avoid dividing by zero: scattering without absorption gives 1,
                // absorption without scattering gives 0, and neither gives 2 − √3, the formula's
                // value at q = 1.
                if (krk[j] > 0)
                {
                    if (srk[j] > 0)
                    {
                        q = krk[j] / srk[j];
                        r_inf = 1 + q - Math.Sqrt(q * q + 2 * q);
                    }
                    else
                    {
                        r_inf = 0;
                    }
                }
                else
                {
                    if (srk[j] > 0)
                    {
                        r_inf = 1;
                    }
                    else
                    {
                        r_inf = 2 - Math.Sqrt(3);
                    }
                }
                // Example with defaults: q = 1 gives r_inf ≈ 0.268 and 0.04 + 0.4896 × 0.268 / (1
                // − 0.49 × 0.268) ≈ 0.191; q = 0 gives exactly 1.0 before correction.
                retVal = retVal.Append(e + (f * r_inf) / (1 - saundersonK2 * r_inf) + dRCorrections[j]).ToArray();
            }
            return new ReflectionCurve(retVal, offset, step);
        }
    }
}
