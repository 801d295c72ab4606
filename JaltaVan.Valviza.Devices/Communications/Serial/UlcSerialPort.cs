using JaltaVan.Valviza.Devices.Communications.RS232v2;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Communications.Serial
{
    /// <summary>
    /// Serial communication device for the uLc (Omega) port: the serial port with its own device class.
    /// </summary>
    internal class UlcSerialPort : SerialPort
    {
        /// <summary>
        /// The device communication class
        /// </summary>
        public override ConnectionDeviceClasses DeviceClass
        {
            // Only the device class differs. Connecting, reading and writing come unchanged from
            // SerialPort, whose DeviceClass is virtual for this.
            get { return ConnectionDeviceClasses.UlcSerialPort; }
        }
    }
}
