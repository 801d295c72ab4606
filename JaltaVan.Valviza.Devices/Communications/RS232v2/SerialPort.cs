using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Communications.RS232v2
{
    /// <summary>
    /// Serial (COM port) communication device over <see cref="System.IO.Ports.SerialPort"/>. The drivers set the
    /// connection parameters port, baudrate, databits, parity, stopbits, timeout, outxonxoff, inxonxoff, rtscontrol
    /// and outxctsflow before connecting.
    /// </summary>
    internal class SerialPort : IConnectionDevice, IDisposable
    {
        /// <summary>Time to wait for more characters of the same reply, in ms.</summary>
        private const int CharacterGap = 50;

        /// <summary>
        /// Keys are looked up exactly as given and are case-sensitive, so drivers must use the
        /// lower-case names that GetParameter reads, such as "baudrate".
        /// </summary>
        private readonly SortedList _paramList = new SortedList();

        private System.IO.Ports.SerialPort _port;

        private IDeviceLogger _logger;

        /// <summary>
        /// This is the read time-out in ms until Connect reads the "timeout" parameter. It is also
        /// the fallback when that parameter is absent.
        /// </summary>
        private int _timeout = 1000;

        /// <summary>
        /// Abort sets this flag. ReadDataBinary checks it every 10 ms while it waits for the first
        /// byte, and clears it when it throws.
        /// </summary>
        private bool _abortNow;

        private string _dataRead = string.Empty;

        /// <summary>
        /// The device communication class
        /// </summary>
        public virtual ConnectionDeviceClasses DeviceClass
        {
            get { return ConnectionDeviceClasses.ComPort; }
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
                // The entries are copied, so later changes to the caller's list do not reach this
                // device. A null list throws after the old entries have been cleared.
                this._paramList.Clear();
                foreach (DictionaryEntry entry in value)
                {
                    this._paramList[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Indicates if the port is open
        /// </summary>
        public bool Connected
        {
            get { return this._port != null && this._port.IsOpen; }
        }

        /// <summary>
        /// Sets the read time-out in ms, -1 for the default
        /// </summary>
        public int Timeout
        {
            // Any negative value selects 4000 ms, not the 1000 ms the field starts with. Connect
            // keeps this value only when no "timeout" parameter is set.
            set { this._timeout = value < 0 ? 4000 : value; }
        }

        /// <summary>
        /// The data read by the last Async_Poll
        /// </summary>
        public string DataRead
        {
            get { return this._dataRead; }
        }

        /// <summary>
        /// Aborts a pending read
        /// </summary>
        public void Abort()
        {
            this._abortNow = true;
        }

        /// <summary>
        /// Opens the port with the connection parameters
        /// </summary>
        /// <returns>0 when the port is open, -1 otherwise</returns>
        public int Connect()
        {
            // Any previous port is closed first, so a reconnect never holds two handles. A
            // leftover abort request is dropped so it cannot fail the first read.
            this.Disconnect();
            this._abortNow = false;
            try
            {
                // Parity is parsed case-insensitively. Stopbits "2" gives two stop bits and any
                // other value gives one. A non-numeric baudrate or databits value throws and ends
                // in the catch, which returns -1.
                this._port = new System.IO.Ports.SerialPort(
                    this.GetParameter("port", "COM1"),
                    Convert.ToInt32(this.GetParameter("baudrate", "9600")),
                    (Parity)Enum.Parse(typeof(Parity), this.GetParameter("parity", "NONE"), true),
                    Convert.ToInt32(this.GetParameter("databits", "8")),
                    this.GetParameter("stopbits", "1") == "2" ? StopBits.Two : StopBits.One);
                // The current value is the default here, so a value set through Timeout survives
                // when the parameter is absent.
                this._timeout = Convert.ToInt32(this.GetParameter("timeout", this._timeout.ToString()));
                // The XON/XOFF flags and RTS/CTS flags combine into one Handshake value. For
                // example, outxonxoff "true" with rtscontrol "RTS_CONTROL_HANDSHAKE" gives
                // RequestToSendXOnXOff. The comparisons are exact, so "True" counts as false.
                bool xonXoff = this.GetParameter("outxonxoff", "false") == "true" || this.GetParameter("inxonxoff", "false") == "true";
                bool rtsCts = this.GetParameter("rtscontrol", string.Empty) == "RTS_CONTROL_HANDSHAKE" || this.GetParameter("outxctsflow", "false") == "true";
                this._port.Handshake = xonXoff ? (rtsCts ? Handshake.RequestToSendXOnXOff : Handshake.XOnXOff) : (rtsCts ? Handshake.RequestToSend : Handshake.None);
                // RTS is raised only when rtscontrol is exactly "RTS_CONTROL_ENABLE".
                this._port.RtsEnable = this.GetParameter("rtscontrol", string.Empty) == "RTS_CONTROL_ENABLE";
                this._port.Encoding = Encoding.ASCII;
                this._port.Open();
                this.WriteLog("Connecting", "Connected", this._port.PortName + " " + this._port.BaudRate);
                return 0;
            }
            catch (Exception e)
            {
                this.WriteLog("Connecting", "Failed", e.Message);
                // A failed open leaves _port null, so Connected is false, writes return -1 and
                // reads throw.
                this._port = null;
                return -1;
            }
        }

        /// <summary>
        /// Ignore all data currently stored in the input buffer
        /// </summary>
        public void Flush()
        {
            if (this.Connected)
            {
                this._port.DiscardInBuffer();
            }
        }

        /// <summary>
        /// Retrieves the status of the line
        /// </summary>
        /// <returns>0 when the port is open, -1 otherwise</returns>
        public int GetLineStatus()
        {
            return this.Connected ? 0 : -1;
        }

        /// <summary>
        /// Writes characters to the port; null or empty writes nothing
        /// </summary>
        /// <returns>0 when written, -1 when the port is closed</returns>
        public int WriteData(string data)
        {
            // The text goes out as ASCII bytes, and characters outside ASCII are sent as '?'.
            return string.IsNullOrEmpty(data) ? 0 : this.WriteDataBinary(Encoding.ASCII.GetBytes(data));
        }

        /// <summary>
        /// Writes binary data to the port
        /// </summary>
        /// <returns>0 when written, -1 when the port is closed</returns>
        public int WriteDataBinary(byte[] data)
        {
            if (!this.Connected)
            {
                return -1;
            }

            this._port.Write(data, 0, data.Length);
            // CR and LF are shown as markers so that one write stays on one log line.
            this.WriteLog("Write", "Data", Encoding.ASCII.GetString(data).Replace("\n", "<LF>").Replace("\r", "<CR>"));
            return 0;
        }

        /// <summary>
        /// Reads the characters of one reply: waits up to the time-out for the first one
        /// </summary>
        /// <exception cref="TimeoutException">No data arrived within the time-out</exception>
        public string ReadData()
        {
            return Encoding.ASCII.GetString(this.ReadDataBinary());
        }

        /// <summary>
        /// Reads the bytes of one reply: waits up to the time-out for the first one
        /// </summary>
        /// <exception cref="TimeoutException">No data arrived within the time-out</exception>
        public byte[] ReadDataBinary()
        {
            if (!this.Connected)
            {
                throw new InvalidOperationException("Port not open");
            }

            int waited = 0;
            // The loop polls every 10 ms instead of blocking, so Abort can interrupt the wait. The
            // time-out counts sleeps: 1000 ms allows 100 polls, and the real wait can be longer. A
            // time-out of 0 fails at once when nothing is buffered.
            while (this._port.BytesToRead == 0)
            {
                // The flag is cleared before throwing, so an abort cancels only the current read.
                if (this._abortNow || waited >= this._timeout)
                {
                    this._abortNow = false;
                    throw new CommunicationsTimeOutException("No data received");
                }

                Thread.Sleep(10);
                waited += 10;
            }

            var received = new System.Collections.Generic.List<byte>();
            // Reading continues while bytes keep arriving within CharacterGap of each other. A
            // reply ends when a 50 ms pause finds the buffer empty, so every read takes at least
            // 50 ms after the last byte.
            do
            {
                // The buffer is sized to what is buffered now. Read may return fewer bytes, so
                // only the first count bytes are kept.
                var buffer = new byte[this._port.BytesToRead];
                int count = this._port.Read(buffer, 0, buffer.Length);
                for (int i = 0; i < count; i++)
                {
                    received.Add(buffer[i]);
                }

                Thread.Sleep(CharacterGap);
            }
            while (this._port.BytesToRead > 0);

            this.WriteLog("Read", "Data", Encoding.ASCII.GetString(received.ToArray()).Replace("\n", "<LF>").Replace("\r", "<CR>"));
            return received.ToArray();
        }

        /// <summary>
        /// Reads one reply on the polling thread into <see cref="DataRead"/> and sets <see cref="ARE"/>
        /// </summary>
        public void Async_Poll()
        {
            try
            {
                // Any failure, including a time-out or an abort, leaves DataRead empty instead of
                // raising on the polling thread.
                this._dataRead = this.ReadData();
            }
            catch (Exception)
            {
                this._dataRead = string.Empty;
            }
            finally
            {
                // This runs in finally, so a thread waiting on ARE is always released, even after
                // an error.
                this.ARE?.Set();
            }
        }

        /// <summary>
        /// Closes the port
        /// </summary>
        public int Disconnect()
        {
            if (this._port != null)
            {
                // Setting _port to null after Close lets Disconnect and Dispose be called
                // repeatedly without effect.
                this._port.Close();
                this._port = null;
            }

            return 0;
        }

        /// <summary>
        /// Sets the logger
        /// </summary>
        public void SetLogging(IDeviceLogger logger)
        {
            this._logger = logger;
        }

        /// <summary>
        /// Gets the serial ports of the system
        /// </summary>
        public string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }

        /// <summary>
        /// Closes the port
        /// </summary>
        public void Dispose()
        {
            this.Disconnect();
        }

        private string GetParameter(string key, string defaultValue)
        {
            // A missing key and a null value both give the default. Any other value is used
            // through ToString.
            return this._paramList.ContainsKey(key) && this._paramList[key] != null ? this._paramList[key].ToString() : defaultValue;
        }

        private void WriteLog(string action, string infoType, string data)
        {
            if (this._logger != null)
            {
                // Every serial entry is logged under the source "Serial".
                this._logger.Log(new LogInfoEntry(action, infoType, data), "Serial");
            }
        }
    }
}
