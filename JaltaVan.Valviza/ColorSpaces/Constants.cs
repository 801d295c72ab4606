/*
 * Shared numeric constants for the conversions: degree and radian factors, the CIE Lab threshold
 * (6/29)^3 and slope (29/3)^3, their inverse-direction counterparts, and 25^7 for dE2000.
 */
namespace JaltaVan.Valviza.ColorSpaces
{
    internal static class Constants
    {
        // Reused constants
        internal const double DEG2RAD = 0.017453292519943295;// degree to radiant
        internal const double RAD2DEG = 57.29577951308232;// radiant to degree
        internal const double ONETHIRD = (1.0/3.0);           // one third

        internal const double LAB_FROM_XYZ_BORDER = 0.008856451679035631;
        internal const double LAB_FROM_XYZ_M = 903.2962962962963;

        internal const double XYZ_FROM_LAB_BORDER = 0.20689655172413793; // (6 / 29)
        internal const double XYZ_FROM_LAB_M = 108.0 / 841.0; // 3*(6/29)^2=108/841=0.12841854934601665

        internal const double SIXTEENOVER116 = 0.13793103448275862; // 16 / 116

        internal const double TWENTYFIVEPOWERSEVEN = 6103515625;// 25^7 = 6103515625
    }
}
