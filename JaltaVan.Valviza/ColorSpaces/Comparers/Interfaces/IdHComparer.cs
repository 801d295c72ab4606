using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces
{
    ///<summary>
    /// dH calculations
    ///</summary>
    public interface IdHComparer
    {
        /// <summary>
        /// Calculate dH for color spaces lab, lch and ADCS
        /// </summary>
        /// <param name="colorStandard"></param>
        /// <param name="colorBatch"></param>
        /// <returns></returns>
        double dH(IColor colorStandard, IColor colorBatch);

        /// <summary>
        /// Calculate dH for the color space lch
        /// </summary>
        /// <param name="lChStandard"></param>
        /// <param name="lChBatch"></param>
        /// <returns></returns>
        double dH(ILCh lChStandard, ILCh lChBatch);
    }
}
