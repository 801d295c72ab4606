/*
 * Computes CIEDE2000 from the Lab triples of two colours with one Calculator owned by each
 * comparer. The kl, kc and kh weights are stored on that calculator, so they are set right before
 * each calculation inside the same lock.
 */
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Comparers
{
    /// <summary>
    /// CIEDE2000 colour difference, by the colour calculations.
    /// </summary>
    public class dE2000Comparer : IdE2000Comparer
    {
        private readonly Calculator _calculator = new Calculator();

        public double de2000(IColor colorSample, IColor colorImitation, double kl = 1.0, double kc = 1.0, double kh = 1.0)
        {
            return de2000(colorSample.Lab, colorImitation.Lab, kl, kc, kh);
        }

        public double de2000(ILab labSample, ILab labImitation, double kl = 1.0, double kc = 1.0, double kh = 1.0)
        {
            double dE2000 = 0.0;
            // Setting the weights and computing must be one locked step; otherwise a concurrent
            // call could change the weights between the two.
            lock (_calculator)
            {
                _calculator.SetdE00Klch(kl, kc, kh);
                _calculator.GetdE2000FromLab(
                    new[] { labSample.CieL, labSample.Ciea, labSample.Cieb },
                    new[] { labImitation.CieL, labImitation.Ciea, labImitation.Cieb },
                    ref dE2000);
            }

            return dE2000;
        }
    }
}
