/*
 * Declares one method that takes a standard reflectance with lists of theoretical and measured
 * reflectances and returns a corrected reflectance array.
 */
using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorCalculations.Interop
{
    public interface IDeltaReflectanceCalculator
    {
        double[] GetCorrectedReflectance(double[] standardReflectance, IList<double[]> theoreticalReflectances,
            IList<double[]> measuredReflectances);
    }
}
