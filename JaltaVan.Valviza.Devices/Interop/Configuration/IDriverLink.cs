using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Interop.Configuration
{
    /// <summary>
    /// Link between a supported device and its driver configuration.
    /// </summary>
    public interface IDriverLink
    {
        /// <summary>Gets/Sets the geometry of the device.</summary>
        string Geometry { get; set; }

        /// <summary>Gets/Sets the type of link to the driver.</summary>
        string LinkType { get; set; }

        /// <summary>Gets/Sets the name of the device.</summary>
        string Name { get; set; }

        /// <summary>Gets/Sets whether the device supports Lab output only.</summary>
        bool OnlyLab { get; set; }

        /// <summary>Gets the connection devices supported by the device.</summary>
        IList<ParameterEnumerations.ConnectionDeviceClasses> SupportedCommunicationDevices { get; }
    }
}
