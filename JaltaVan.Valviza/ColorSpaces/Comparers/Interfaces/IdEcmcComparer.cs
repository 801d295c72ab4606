using JaltaVan.Valviza.ColorSpaces.Interfaces;
using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces
{
    ///<summary>
    /// dEcmc calculations
    ///</summary>
    public interface IdEcmcComparer
    {
        /// <summary>
        /// Calculate dEcmc for color spaces lab, lch and ADCS
        /// </summary>
        /// <param name="colorSample"></param>
        /// <param name="colorImitation"></param>
        /// <param name="l"></param>
        /// <param name="c"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        double dEcmc(IColor colorSample, IColor colorImitation, double l = 1.0, double c = 1.0, double h = 1.0);

        /// <summary>
        /// Calculate dEcmc for the color space lch
        /// </summary>
        /// <param name="lchSample"></param>
        /// <param name="lchImitation"></param>
        /// <param name="l"></param>
        /// <param name="c"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        double dEcmc(ILCh lchSample, ILCh lchImitation, double l = 1.0, double c = 1.0, double h = 1.0);

        /// <summary>
        /// Calculate dEcmc for color spaces lab, lch and ADCS, given an enumerable list of second colors
        /// </summary>
        /// <param name="colorSample"></param>
        /// <param name="colorImitations"></param>
        /// <param name="l"></param>
        /// <param name="c"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        IEnumerable<double> dEcmc(IColor colorSample, IEnumerable<IColor> colorImitations, double l = 1.0, double c = 1.0, double h = 1.0);

        /// <summary>
        /// Calculates dEcmc for the color space lch, given an enumerable list of second colors
        /// </summary>
        /// <param name="lchSample"></param>
        /// <param name="lchImitations"></param>
        /// <param name="l"></param>
        /// <param name="c"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        IEnumerable<double> dEcmc(ILCh lchSample, IEnumerable<ILCh> lchImitations, double l = 1.0, double c = 1.0, double h = 1.0);

        /// <summary>
        /// Calculates the L, C and H diffs between the given two LChs
        /// </summary>
        dEcmcDiffs GetDiffs(ILCh lchSample, ILCh lchImitation);
    }
}
