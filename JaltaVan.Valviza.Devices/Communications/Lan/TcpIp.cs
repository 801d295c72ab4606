using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Logging;

namespace JaltaVan.Valviza.Devices.Communications.Lan
{
    /// <summary>
    /// Basic TCPIP communication device
    /// </summary>
    internal class TcpIp : IConnectionDevice, IDisposable
    {

        /// <summary>
        /// The device communication class
        /// </summary>
        /// <returns></returns>
        public ConnectionDeviceClasses DeviceClass
        {
            get { return ConnectionDeviceClasses.TcpIp; }
        }

        /// <summary>
        /// The auto reset event, not supported
        /// </summary>
        /// <returns></returns>
        public AutoResetEvent ARE
        {
            // Both accessors throw, so callers must not touch ARE on this device.
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// SortedList of all connectionparametres
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        private SortedList _paramList = new SortedList();

        /// <summary>
        /// Closes the tcpip connection
        /// </summary>
        /// <returns></returns>
        public void Abort()
        {
            _abortNow = true;

            // A closed socket cannot be reused, so a new one is made before reconnecting. Connect
            // can throw from inside Abort if the host is unreachable. Reconnecting also discards
            // any data the device still sends.
            if (_deviceSocket.Connected)
            {
                _deviceSocket.Close();
                _deviceSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                Connect(); //(re)connect to keep at least one pipe open
            }
        }

        /// <summary>
        /// Opens the tcpip connection
        /// </summary>
        /// <returns>A value indicating success or failure</returns>
        public int Connect()
        {
            // The "connectiondeviceid" entry must have the form "host:port". A missing entry
            // throws NullReferenceException, a value without a colon throws
            // IndexOutOfRangeException, and a non-numeric port throws FormatException.
            string[] vals = _paramList["connectiondeviceid"].ToString().Split(':');
            string hostName = vals[0];
            int port = Convert.ToInt32(vals[1]);

            _deviceSocket.Connect(hostName, port);

            // A short 500 ms time-out drains leftover data. Its SocketException, and the
            // ConnectionReset raised for a zero-byte read, are both treated as "nothing pending".
            _deviceSocket.ReceiveTimeout = 500;

            try
            {
                string previousData = this.ReadData();
                this.WriteLog("Connecting", "ClearCommunication", string.Format("Some leftover data received: {0}", previousData));
            }
            catch (SocketException)
            {
                //no data received, as expected
            }

            this.WriteLog("Connecting", "Connected", string.Format("using {0}:{1}", hostName, port));
            // Normal reads block for up to 60 s, then Receive throws SocketException.
            _deviceSocket.ReceiveTimeout = 60000;

            return 0;
        }

        /// <summary>
        /// Flush port
        /// </summary>
        /// <returns></returns>
        public void Flush()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Indicates if there is a active connection (tcpip)
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool Connected
        {
            get { return _deviceSocket.Connected; }
        }

        /// <summary>
        /// Retrieves the status of the line
        /// </summary>
        /// <returns></returns>
        public int GetLineStatus()
        {
            //return 0 if device "is on"
            return 0;
        }

        /// <summary>
        /// Writes characters to the socket
        /// </summary>
        /// <param name="data">A string with data to write</param>
        /// <returns></returns>
        public int WriteData(string data)
        {
            // Null, empty or whitespace-only strings are not sent, and the call returns 0.
            if (!string.IsNullOrWhiteSpace(data))
            {
                // Line endings and spaces are replaced in the log so they stay visible.
                this.WriteLog("Write", "Data", data.Replace("\n", "<LF>").Replace("\r", "<CR>").Replace(" ", "_"));
                // ASCII encoding sends '?' for each non-ASCII character.
                return WriteDataBinary(new ASCIIEncoding().GetBytes(data));
            }
            return 0;
        }

        /// <summary>
        /// Writes binary data to the socket
        /// </summary>
        /// <param name="data">An array of bytes to write</param>
        /// <returns></returns>
        public int WriteDataBinary(byte[] data)
        {
            if (data != null)
            {
                var byteCnt = _deviceSocket.Send(data);
                this.WriteLog("Write", "Bytes", string.Format("#Bytes written:{0}", byteCnt));
                // Each send adds a fixed 20 ms pause before the call returns.
                Thread.Sleep(20);
            }

            // This returns 0 even after sending; the byte count goes only to the log.
            return 0;
        }

        /// <summary>
        /// Writes a entry to the log, if logger is set
        /// </summary>
        /// <param name="action">The action</param>
        /// <param name="infoType">Type of info</param>
        /// <param name="data">Logged data</param>
        private void WriteLog(string action, string infoType, string data)
        {
            if (_logger != null)
            {
                _logger.Log(new LogInfoEntry(action, infoType, data), "Lan");
            }
        }

        /// <summary>
        /// Reads characters from the socket
        /// </summary>
        /// <returns>A string with the data read</returns>
        public string ReadData()
        {
            string data = new ASCIIEncoding().GetString(this.ReadDataBinary());

            this.WriteLog("Read", "Data", data.Replace("\n", "<LF>").Replace("\r", "<CR>").Replace(" ", "_"));
            return data;
        }

        /// <summary>
        /// Reads binary data from the socket
        /// </summary>
        /// <returns>An array of bytes with the data read</returns>
        public byte[] ReadDataBinary()
        {
            // The wait is in milliseconds. A missing "waittime" entry converts to 0.
            Thread.Sleep(Convert.ToInt32(_paramList["waittime"]));

            //Receive Data            
            byte[] received = new byte[2048];
            int readBytesCnt = 0;

            //Wait until reply is available (max Timeout)
            while (readBytesCnt == 0)
            {
                // One call returns at most 2048 bytes, so a longer reply, or one split across
                // packets, comes back partial. Zero bytes means the peer closed the connection.
                readBytesCnt = _deviceSocket.Receive(received);
                if (readBytesCnt == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                if (readBytesCnt < 2)
                    Thread.Sleep(10);
            }

            // The copy trims the buffer to the bytes actually received.
            byte[] receivedA = new byte[readBytesCnt];
            this.WriteLog("Read", "Bytes", string.Format("#Bytes read:{0}", readBytesCnt));

            //Return reply
            Array.Copy(received, receivedA, readBytesCnt);

            return receivedA;
        }

        /// <summary>
        /// Asynchronous read from the port
        /// </summary>
        /// <returns></returns>
        public void Async_Poll()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the data
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string DataRead
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Close the tcpip connection
        /// </summary>
        /// <returns></returns>
        public int Disconnect()
        {
            int ret = 0;
            // The logger is dropped, so SetLogging must be called again after reconnecting.
            _logger = null;
            // Passing true lets Connect reuse the same socket.
            _deviceSocket.Disconnect(true);
            return ret;
        }

        /// <summary>
        /// Sets the timeout
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int Timeout
        {
            
            // This always throws; read time-outs come only from the ReceiveTimeout values set in
            // Connect.
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Sets the communication settings
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public SortedList ConnectionParameters
        {
            get { return _paramList; }
            // The assigned list is ignored. Callers must fill the list returned by the getter in
            // place.
            set { }
        }

        /// <summary>
        /// InterNetwork limits the socket to IPv4, so host names must resolve to IPv4 addresses.
        /// </summary>
        private Socket _deviceSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
        private bool _abortNow = false;
        private IDeviceLogger _logger = null;

        /// <summary>
        /// Sets the logger
        /// </summary>
        /// <returns></returns>
        public void SetLogging(IDeviceLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Gets portnames, not TCP/IP compatible
        /// </summary>
        /// <returns></returns>
        public string[] GetPortNames()
        {
            throw new NotImplementedException();
        }

        #region IDisposable Members

        /// <summary>
        /// Disconnects and disposes the socket
        /// </summary>
        public void Dispose()
        {
            if (this._deviceSocket != null && this._deviceSocket.Connected)
            {
                // Passing false is used because the socket is disposed right after and not reused.
                this._deviceSocket.Disconnect(false);
                this._deviceSocket.Dispose();
            }
        }

        #endregion
    }
}
