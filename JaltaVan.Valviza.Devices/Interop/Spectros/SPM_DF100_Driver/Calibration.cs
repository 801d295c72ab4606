/*
 * Describes one stored calibration record as read-only values, several kept separately for SCI and
 * SCE, plus an enum saying which of the two a record covers.
 */
using System;

namespace JaltaVan.Valviza.Devices.Interop.Spectros.SPM_DF100_Driver
{
    public interface ICalibration
    {
        string ApertureUsed { get; }


        string AssociatedKey { get; }


        bool CalibratedByCurrentPackage { get; }


        int CalPositionSce { get; }


        int CalPositionSci { get; }


        CalibrationScope CalibrationScope { get; }


        double DeGreenSce { get; }


        double DeGreenSci { get; }


        double DeSapphireSce { get; }


        double DeSapphireSci { get; }


        double DeWhiteSce { get; }


        double DeWhiteSci { get; }


        double DCieLWhiteGreen { get; }


        bool TimeExpired { get; }


        DateTime TimeStamp { get; }


        int UvFilterPosition { get; }

        /// <summary>
        /// Create a human readable string representing this calibration
        /// </summary>
        /// <returns></returns>
        string ToFriendlyString();
    }

    /// <summary>
    /// Only two distinct values exist; the other names are aliases sharing those values, so a
    /// switch on this type needs just two cases.
    /// </summary>
    public enum CalibrationScope
    {
        SciOnly,
        SciAndSce,
        DeviceCalibration = SciAndSce,
        IncludedOnly = SciOnly,
    }
}
