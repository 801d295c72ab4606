/*
 * An immutable record of the capabilities a spectro driver reports. It holds nine flags, each set
 * once in the constructor and read through a get-only property.
 */
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros.Interfacing
{
    /// <summary>
    /// The features a spectro driver reports through <see cref="ISpectroDriver.Features"/>.
    /// </summary>
    public class SpectroFeatures : ISpectroFeatures
    {
        /// <summary>
        /// All nine parameters are bool, so arguments given by position must keep this order,
        /// because a swap still compiles. canMeasureSCE is optional and defaults to false, so
        /// callers passing eight flags report no SCE measurement.
        /// </summary>
        public SpectroFeatures(bool calibrate, bool calibrationTimeout, bool clearMeasurements, bool labOnly, bool measure, bool reset, bool storeMeasurements, bool canAutoDetectPort, bool canMeasureSCE = false)
        {
            this.Calibrate = calibrate;
            this.CalibrationTimeout = calibrationTimeout;
            this.ClearMeasurements = clearMeasurements;
            this.LabOnly = labOnly;
            this.Measure = measure;
            this.Reset = reset;
            this.StoreMeasurements = storeMeasurements;
            this.CanAutoDetectPort = canAutoDetectPort;
            this.CanMeasureSCE = canMeasureSCE;
        }

        public bool Calibrate { get; }

        public bool CalibrationTimeout { get; }

        public bool ClearMeasurements { get; }

        public bool LabOnly { get; }

        public bool Measure { get; }

        public bool Reset { get; }

        public bool StoreMeasurements { get; }

        public bool CanAutoDetectPort { get; }

        public bool CanMeasureSCE { get; }
    }
}
