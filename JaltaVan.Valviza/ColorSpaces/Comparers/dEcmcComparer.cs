using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Comparers
{
    /// <summary>
    /// CMC(l:c) colour difference, by the colour calculations.
    /// </summary>
    public class dEcmcComparer : IdEcmcComparer
    {
        /// <summary>
        /// The calculator keeps l and c as state between calls, so every use below locks it.
        /// </summary>
        private readonly Calculator _calculator = new Calculator();

        /// <summary>
        /// Uses each colour's LCh, not its Lab.
        /// </summary>
        public double dEcmc(IColor colorSample, IColor colorImitation, double l = 1.0, double c = 1.0, double h = 1.0)
        {
            return dEcmc(colorSample.LCh, colorImitation.LCh, l, c, h);
        }

        public double dEcmc(ILCh lchSample, ILCh lchImitation, double l = 1.0, double c = 1.0, double h = 1.0)
        {
            double dEcmc = 0.0;
            lock (_calculator)
            {
                _calculator.Setlc(l, c);
                // Unlike l and c, which are stored by Setlc, h is passed with each call; the lock
                // keeps Setlc paired with its GetdEcmc.
                _calculator.GetdEcmc(ToArray(lchSample), ToArray(lchImitation), ref dEcmc, h);
            }

            return dEcmc;
        }

        public IEnumerable<double> dEcmc(IColor colorSample, IEnumerable<IColor> colorImitations, double l = 1.0, double c = 1.0, double h = 1.0)
        {
            // ToList computes every difference immediately rather than lazily. Each element takes
            // the lock on its own, so calls from other threads may run in between, but each
            // element still uses the l, c and h given here.
            return colorImitations.Select(imitation => dEcmc(colorSample, imitation, l, c, h)).ToList();
        }

        public IEnumerable<double> dEcmc(ILCh lchSample, IEnumerable<ILCh> lchImitations, double l = 1.0, double c = 1.0, double h = 1.0)
        {
            return lchImitations.Select(imitation => dEcmc(lchSample, imitation, l, c, h)).ToList();
        }

        /// <summary>
        /// Returns lightness, chroma and hue differences. Because it never calls Setlc, the
        /// calculator's l and c settings are not involved.
        /// </summary>
        public dEcmcDiffs GetDiffs(ILCh lchSample, ILCh lchImitation)
        {
            double da = 0, db = 0, dC = 0, dh = 0, dH = 0;
            lock (_calculator)
            {
                _calculator.CalculateDiffsFromLCh(ToArray(lchSample), ToArray(lchImitation), ref da, ref db, ref dC, ref dh, ref dH);
            }

            // The result takes dC and dH from the calculator and forms DeltaL directly as sample L
            // minus imitation L, e.g. 52.0 and 50.5 give 1.5.
            return new dEcmcDiffs(lchSample.CieL - lchImitation.CieL, dC, dH);
        }

        private static double[] ToArray(ILCh lch)
        {
            // Builds the L, C, h order that both calculator calls in this class receive.
            return new[] { lch.CieL, lch.CieC, lch.Cieh };
        }
    }
}
