using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces
{
    ///<summary>
    /// dE2000 calculations
    ///</summary>
    public interface IdE2000Comparer
    {
        /// <summary>
        /// Calculates dE2000 for color spaces lab, lch and ADCS
        /// </summary>
        /// <param name="colorSample"></param>
        /// <param name="colorImitation"></param>
        /// <param name="kl"></param>
        /// <param name="kc"></param>
        /// <param name="kh"></param>
        /// <returns></returns>
        double de2000(IColor colorSample, IColor colorImitation, double kl = 1.0, double kc = 1.0, double kh = 1.0);

        /// <summary>
        /// Calculate dE2000 for the color space lab
        /// </summary>
        /// <param name="labSample"></param>
        /// <param name="labImitation"></param>
        /// <param name="kl"></param>
        /// <param name="kc"></param>
        /// <param name="kh"></param>
        /// <returns></returns>
        double de2000(ILab labSample, ILab labImitation, double kl = 1.0, double kc = 1.0, double kh = 1.0);
    }
}
