using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces
{
    ///<summary>
    /// dEab calculations
    ///</summary>
    public interface IdEabComparer
    {
        /// <summary>
        /// Calculate dEab for color spaces lab, lch and ADCS
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <returns></returns>
        double dEab(IColor color1, IColor color2);

        /// <summary>
        /// Calculate dEab for the color space lab
        /// </summary>
        /// <param name="lab1"></param>
        /// <param name="lab2"></param>
        /// <returns></returns>
        double dEab(ILab lab1, ILab lab2);
    }
}
