using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;

namespace JaltaVan.Valviza.Devices.FilmApplicators
{
    /// <summary>
    /// FilmApplicator provider.
    /// </summary>
    public class FilmApplicatorProvider
    { 
        /// <summary>
        /// The current device.
        /// </summary>
        private static IFilmApplicatorDriver _currentDevice;
        
        /// <summary>
        /// Loads the driver.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>A driver model: Simulation or TQC or Sheen driver model.</returns>
        public IFilmApplicatorDriver LoadDriver(IFilmApplicatorSettings settings)
        {
            return this.LoadDriver(settings.DeviceType);
        }
        
        /// <summary>
        /// Loads the driver.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>A driver model: Simulation or TQC or Sheen driver model.</returns>
        private IFilmApplicatorDriver LoadDriver(FilmApplicatorDeviceTypes deviceType)
        {
            // The driver is cached in a static field, so every provider instance shares one
            // device. Asking again for the type the cached driver reports returns that same
            // instance, with its open connection.
            if (_currentDevice != null)
            {
                if (_currentDevice.DeviceType == deviceType)
                {
                    return _currentDevice;
                }

                // A request for a different type disconnects the old driver before dropping it, so
                // only one driver holds the serial port at a time.
                _currentDevice.Disconnect();
                _currentDevice = null;
            }

            // For a type not listed here, _currentDevice stays null and null is returned.
            switch (deviceType)
            {
                case FilmApplicatorDeviceTypes.TqcSheenAutomaticFilmApplicatorStandardDriver:
                    _currentDevice = new TqcSheenAutomaticFilmApplicatorStandardDriver();
                    break;

                case FilmApplicatorDeviceTypes.TqcSheenAutomaticFilmApplicatorStandardVirtualDriver:
                    _currentDevice = new TqcSheenAutomaticFilmApplicatorStandardVirtualDriver();
                    break;
            }

            return _currentDevice;
        }
    }
}
