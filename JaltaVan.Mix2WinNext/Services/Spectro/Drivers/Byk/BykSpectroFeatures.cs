/*
 * Fixed capability flags for the Byk driver: calibration, measuring, storing and clearing
 * measurements are supported, while SCE measurement, Lab-only and reset are not.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using JaltaVan.Valviza.Devices.Interop.Spectros;
    using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

    public class BykSpectroFeatures : ISpectroFeatures
    {
        public bool Calibrate => true;

        public bool CalibrationTimeout => true;

        public bool CanAutoDetectPort => true;

        public bool CanMeasureSCE => false;

        public bool ClearMeasurements => true;

        public bool LabOnly => false;

        public bool Measure => true;

        public bool Reset => false;

        public bool StoreMeasurements => true;
    }
}
