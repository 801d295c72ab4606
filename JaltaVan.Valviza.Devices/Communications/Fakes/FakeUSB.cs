using System;
using System.Collections;
using System.Threading;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Communications.Fakes
{
    /// <summary>
    /// Emulates a USB device
    /// </summary>
    internal class FakeUSB : IConnectionDevice
    {
        #region IConnectionDevice Members

        /// <summary>
        /// Returns the device communication class
        /// </summary>
        /// <returns>The device communication class</returns>
        public ConnectionDeviceClasses DeviceClass
        {
            // It reports the real USB device class, so callers treat the fake as that device.
            get { return ConnectionDeviceClasses.FtdiUsb; }
        }

        /// <inheritdoc />
        public AutoResetEvent ARE { get; set; }

        /// <summary>
        /// Closes the/an USB connection
        /// </summary>
        /// <returns></returns>
        public void Abort()
        {
        }

        /// <summary>
        /// Indicates whether the emulated connection is open
        /// </summary>
        /// <returns></returns>
        private bool _connected = false;

        /// <summary>
        /// Opens an USB connection
        /// </summary>
        /// <returns>A value indicating success or failure</returns>
        public int Connect()
        {
            // It always succeeds with 0 and only changes what Connected returns.
            _connected = true;

            return 0;
        }

        /// <summary>
        /// Indicates if there is a active connection (USB)
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool Connected
        {
            get { return _connected; }
        }

        /// <summary>
        /// Close the/an USB connection
        /// </summary>
        /// <returns>A value indicating success or failure</returns>
        public int Disconnect()
        {
            // This always returns 0 and only clears the Connected state.
            _connected = false;

            return 0;
        }

        /// <summary>
        /// Emulates emptying the port
        /// </summary>
        public void Flush()
        {
        }

        /// <summary>
        /// Retrieves the available portnames
        /// </summary>
        /// <returns></returns>
        public string[] GetPortNames()
        {
            // The result is null rather than an empty array, so callers that enumerate ports must
            // check for null.
            return null;
        }

        /// <summary>
        /// Asynchronous read from the port
        /// </summary>
        /// <returns></returns>
        public void Async_Poll()
        {
        }

        /// <summary>
        /// Returns the data
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string DataRead
        {
            // This is always null, because the fake never receives data.
            get { return null; }
        }

        /// <summary>
        /// Handles the global timeout
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int Timeout
        {
            // The value is ignored.
            set { }
        }

        /// <summary>
        /// Sets the communication settings
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public SortedList ConnectionParameters { get; set; }

        /// <summary>
        /// We don't need a logger right now
        /// </summary>
        public void SetLogging(IDeviceLogger logger)
        {
        }

        #endregion

        /// <summary>
        /// Retrieve the lines status
        /// </summary>
        /// <returns></returns>
        public int GetLineStatus()
        {
            // This always returns -1, never the 0 that TcpIp reports.
            return -1;
        }

        #region IConnectionDevice Members


        /// <summary>
        /// Write data as a ASCII string
        /// </summary>
        /// <param name="data">The data to write</param>
        /// <returns>The number of bytes written</returns>
        public int WriteData(string data)
        {
            // Every read and write throws, so the fake supports only connect and disconnect state
            // checks.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Write data as an array of bytes
        /// </summary>
        /// <param name="data">The data to write</param>
        /// <returns>The number of bytes written</returns>
        public int WriteDataBinary(byte[] data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the data
        /// </summary>
        /// <returns></returns>
        public string ReadData()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the data as an array of bytes
        /// </summary>
        /// <returns></returns>
        public byte[] ReadDataBinary()
        {
            throw new NotImplementedException();
        }


        #endregion
    }
}
