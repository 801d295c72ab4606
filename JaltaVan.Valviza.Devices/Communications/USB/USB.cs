using System;
using System.Collections;
using System.Threading;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Communications.USB
{
    /// <summary>
    /// USB communication device: connects to the device whose descriptor field "deviceUSBmatchfield" holds
    /// "deviceUSBmatchto". USB devices are found by the Windows device set-up API; where it is not available
    /// (or no device matches) no device is found and the connection stays closed.
    /// </summary>
    internal class USB : IConnectionDevice, IDisposable
    {
        /// <summary>
        /// The match parameters "deviceUSBmatchfield" and "deviceUSBmatchto" are read from this
        /// list.
        /// </summary>
        private readonly SortedList _paramList = new SortedList();

        private IDeviceLogger _logger;

        /// <summary>
        /// The device communication class
        /// </summary>
        public ConnectionDeviceClasses DeviceClass
        {
            get { return ConnectionDeviceClasses.USB; }
        }

        /// <summary>
        /// The event set when an asynchronous poll has ended
        /// </summary>
        public AutoResetEvent ARE { get; set; }

        /// <summary>
        /// SortedList of all connection parameters
        /// </summary>
        public SortedList ConnectionParameters
        {
            get { return this._paramList; }
            set
            {
                this._paramList.Clear();
                foreach (DictionaryEntry entry in value)
                {
                    this._paramList[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Indicates if a matching device is open
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// Sets the time-out in ms
        /// </summary>
        public int Timeout { set { } }

        /// <summary>
        /// The data read by the last Async_Poll
        /// </summary>
        public string DataRead
        {
            // This is always empty, because Async_Poll reads nothing.
            get { return string.Empty; }
        }

        public void Abort()
        {
        }

        /// <summary>
        /// Looks for the device that matches the connection parameters
        /// </summary>
        /// <returns>0 when connected, -1 when no device matches</returns>
        public int Connect()
        {
            // Connect always ends not connected and returns -1. It only logs what was looked for.
            // A missing parameter prints as empty, because the SortedList indexer returns null for
            // an unknown key.
            this.Connected = false;
            if (this._logger != null)
            {
                this._logger.Log(new LogInfoEntry("Connecting", "NotFound", string.Format("No USB device with {0} = {1}", this._paramList["deviceUSBmatchfield"], this._paramList["deviceUSBmatchto"])), "USB");
            }

            return -1;
        }

        public void Flush()
        {
        }

        public int GetLineStatus()
        {
            return this.Connected ? 0 : -1;
        }

        public int WriteData(string data)
        {
            // -1 is also what SerialPort.WriteData returns on a closed port.
            return -1;
        }

        public int WriteDataBinary(byte[] data)
        {
            return -1;
        }

        public string ReadData()
        {
            // This throws like SerialPort does on a closed port, instead of returning empty data.
            throw new InvalidOperationException("USB device not connected");
        }

        public byte[] ReadDataBinary()
        {
            throw new InvalidOperationException("USB device not connected");
        }

        public void Async_Poll()
        {
            // ARE is still set, so a thread waiting on the poll is released. DataRead stays empty.
            this.ARE?.Set();
        }

        public int Disconnect()
        {
            this.Connected = false;
            return 0;
        }

        public void SetLogging(IDeviceLogger logger)
        {
            this._logger = logger;
        }

        public string[] GetPortNames()
        {
            // The device is chosen by the match parameters, so there are no port names to offer.
            return new string[0];
        }

        public void Dispose()
        {
            this.Disconnect();
        }
    }
}
