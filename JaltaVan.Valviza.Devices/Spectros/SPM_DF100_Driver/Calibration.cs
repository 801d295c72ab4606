/*
 * Holds the correction values measured for one calibration slot together with the time they were
 * taken. The parameterless constructor stamps the current local time. The full constructor chains
 * to it before copying its arguments, so every new calibration starts its age at creation.
 * AssociatedKey joins the aperture with the three-digit UV filter position, and TimeExpired
 * measures the age against CalibrationData.MaxCalibrationHours each time it is read.
 */
using System;
using JaltaVan.Valviza.Devices.Interop.Spectros.SPM_DF100_Driver;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_DF100_Driver
{
    /// <summary>
    /// The calibration of one DF100 calibration slot (aperture and UV filter level), kept on disk by
    /// <see cref="CalibrationData"/> as XML; it expires <see cref="CalibrationData.MaxCalibrationHours"/> after its time stamp.
    /// </summary>
    public class Calibration : ICalibration
    {
        public Calibration()
        {
            // Local time is used here and in TimeExpired, so both sides of the age calculation
            // share one clock; the public setter lets a caller replace this stamp after
            // construction.
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Calling this() first sets TimeStamp, so a calibration built from values is stamped at
        /// the moment of construction, not at the time the values were measured.
        /// </summary>
        public Calibration(CalibrationScope calibrationScope, int calPositionSci, int calPositionSce, string apertureUsed, double deWhiteSci, double deWhiteSce, double deGreenSci, double deGreenSce, double deSapphireSci, double deSapphireSce, double dCieLWhiteGreen, bool calibratedByCurrentPackage, int uvFilterPosition)
            : this()
        {
            CalibrationScope = calibrationScope;
            CalPositionSci = calPositionSci;
            CalPositionSce = calPositionSce;
            ApertureUsed = apertureUsed;
            DeWhiteSci = deWhiteSci;
            DeWhiteSce = deWhiteSce;
            DeGreenSci = deGreenSci;
            DeGreenSce = deGreenSce;
            DeSapphireSci = deSapphireSci;
            DeSapphireSce = deSapphireSce;
            DCieLWhiteGreen = dCieLWhiteGreen;
            CalibratedByCurrentPackage = calibratedByCurrentPackage;
            UvFilterPosition = uvFilterPosition;
        }

        /// <summary>
        /// A null aperture is interpolated as an empty string, so AssociatedKey then holds only the
        /// three UV filter digits.
        /// </summary>
        public string ApertureUsed { get; set; }

        /// <summary>The aperture and UV filter level, e.g. "S000".</summary>
        public string AssociatedKey => $"{ApertureUsed}{UvFilterPosition:000}";

        public bool CalibratedByCurrentPackage { get; set; }

        public int CalPositionSce { get; set; }

        public int CalPositionSci { get; set; }

        public CalibrationScope CalibrationScope { get; set; }

        public double DeGreenSce { get; set; }

        public double DeGreenSci { get; set; }

        public double DeSapphireSce { get; set; }

        public double DeSapphireSci { get; set; }

        public double DeWhiteSce { get; set; }

        public double DeWhiteSci { get; set; }

        public double DCieLWhiteGreen { get; set; }

        /// <summary>
        /// The comparison is strictly greater, so a calibration exactly MaxCalibrationHours old
        /// still counts as valid; moving the system clock changes the computed age.
        /// </summary>
        public bool TimeExpired => (DateTime.Now - TimeStamp).TotalHours > CalibrationData.MaxCalibrationHours;

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// AssociatedKey pads this to three digits, e.g. aperture "L" with position 12 gives
        /// "L012".
        /// </summary>
        public int UvFilterPosition { get; set; }

        public string ToFriendlyString()
        {
            // The "g" format follows the current culture, and the "(expired)" suffix is evaluated
            // at call time, so the same object can print differently later.
            return $"Aperture {ApertureUsed}, UV filter {UvFilterPosition}, {CalibrationScope} in slot {CalPositionSci}/{CalPositionSce}, calibrated {TimeStamp:g}{(TimeExpired ? " (expired)" : string.Empty)}";
        }
    }
}
