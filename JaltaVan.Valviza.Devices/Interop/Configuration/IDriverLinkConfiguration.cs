using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Interop.Configuration
{
    /// <summary>
    /// Configuration File to read all the protocols of the devices supported by this plugin.
    /// </summary>
    public interface IDriverLinkConfiguration
    {
        /// <summary>
        /// Returns the driver link configured for the named device.
        /// </summary>
        IDriverLink GetDriverLink(string name);
        /// <summary>
        /// Returns all supported conection Devices for the specified spectrometer
        /// </summary>
        /// <param name="spectroType"></param>
        /// <returns></returns>
        IList<ParameterEnumerations.ConnectionDeviceClasses> GetSupportedCommunicationDevices(string spectroType);
        /// <summary>
        /// Returns the names of all devices this configuration supports.
        /// </summary>
        IList<string> GetSupportedDevices();
    }
}
