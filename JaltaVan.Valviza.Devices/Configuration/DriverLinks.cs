/*
 * Holds the driver link configuration as one XML string constant. The root element sets defaults:
 * not lab-only, a D/8 SCI geometry and a Spectro link type. Each DriverLink element names a
 * spectro model, may give its own defaultGeometry and lists its connection devices as a
 * comma-separated CommDevices value.
 */
namespace JaltaVan.Valviza.Devices.Configuration
{
    /// <summary>
    /// The driver link configuration read by <see cref="DriverLinkConfiguration"/>: one DriverLink per spectro model
    /// that <see cref="SpectroProvider"/> loads, with the connection devices it can use.
    /// </summary>
    internal static class DriverLinks
    {
        /// <summary>
        /// The Name values are exactly the case labels of SpectroProvider.CreateDriver, so a model
        /// added here also needs a case there, or it loads no driver. An empty CommDevices, as for
        /// the two simulated devices, lists no connection device, while X-Rite ColorI7 lists two.
        /// </summary>
        internal const string DriverLink =
            "<DriverLinks defaultOnlyLab=\"false\" defaultGeometry=\"D/8 SCI\" defaultLinktype=\"Spectro\">" +
            "<DriverLink Name=\"Simulated450Device\" defaultGeometry=\"45/0\" CommDevices=\"\" />" +
            "<DriverLink Name=\"SimulatedD8Device\" CommDevices=\"\" />" +
            "<DriverLink Name=\"Spectrolino\" defaultGeometry=\"45/0\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"Spectrolino 8mm\" defaultGeometry=\"45/0\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"Color-Eye XTH\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"Color-Eye XTS\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite RM61\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite 552\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite SP52\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite SP64\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite 961\" CommDevices=\"COMPORT\" />" +
            "<DriverLink Name=\"X-Rite ColorI7\" CommDevices=\"COMPORT,COMPORT2\" />" +
            "<DriverLink Name=\"X-Rite IVue\" defaultGeometry=\"45/0\" CommDevices=\"USB\" />" +
            "<DriverLink Name=\"X-Rite VS205\" defaultGeometry=\"45/0\" CommDevices=\"USB\" />" +
            "<DriverLink Name=\"X-Rite I1Pro\" defaultGeometry=\"45/0\" CommDevices=\"MANUFACTURER\" />" +
            "<DriverLink Name=\"X-Rite CI64UV\" CommDevices=\"MANUFACTURER\" />" +
            "<DriverLink Name=\"Minolta CM2300d\" CommDevices=\"COMPORT\" />" +
            "</DriverLinks>";
    }
}
