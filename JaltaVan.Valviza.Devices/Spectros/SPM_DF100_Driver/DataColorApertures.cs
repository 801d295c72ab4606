/*
 * Translates between one-letter aperture codes and ApertureTypes values. GetApertureEnum maps an
 * unknown or null code to NotSpecified. GetDeviceAperture maps any unlisted value to the N code,
 * so the two are inverses only for the six listed pairs: NotSpecified becomes N, which reads back
 * as DataColour_LAV.
 */
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_DF100_Driver
{
    public static class DataColorApertures
    {
        public const string ApertureSav = "S";
        public const string ApertureUsav = "U";
        public const string ApertureXlav = "X";
        public const string ApertureXusav = "A";
        public const string ApertureMav = "M";
        public const string ApertureLav = "N";

        public static ApertureTypes GetApertureEnum(string deviceAperture)
        {
            switch (deviceAperture)
            {
                case ApertureSav:
                    return ApertureTypes.DataColour_SAV;
                case ApertureUsav:
                    return ApertureTypes.DataColour_USAV;
                case ApertureXlav:
                    return ApertureTypes.DataColour_XLAV;
                case ApertureXusav:
                    return ApertureTypes.DataColour_XUSAV;
                case ApertureMav:
                    return ApertureTypes.DataColour_MAV;
                case ApertureLav:
                    return ApertureTypes.DataColour_LAV;

                // Matching is case-sensitive, so a lowercase letter also gives NotSpecified.
                default:
                    return ApertureTypes.NotSpecified;
            }

        }

        public static string GetDeviceAperture(ApertureTypes aperture)
        {
            switch (aperture)
            {
                case ApertureTypes.DataColour_MAV:
                    return ApertureMav;
                case ApertureTypes.DataColour_SAV:
                    return ApertureSav;
                case ApertureTypes.DataColour_USAV:
                    return ApertureUsav;
                case ApertureTypes.DataColour_XUSAV:
                    return ApertureXusav;
                case ApertureTypes.DataColour_XLAV:
                    return ApertureXlav;
                case ApertureTypes.DataColour_LAV:
                    return ApertureLav;
                default:
                    // Every unlisted value, NotSpecified included, yields the same code as
                    // DataColour_LAV.
                    return ApertureLav;
            }
        }


    }
}
