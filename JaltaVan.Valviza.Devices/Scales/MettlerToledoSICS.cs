#region Namespace and using directives
using System;
using JaltaVan.Valviza.Devices.Communications.RS232v2;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Scales;
#endregion // Namespace and using directives

#region Namespace JaltaVan.Valviza.Devices.Scales
namespace JaltaVan.Valviza.Devices.Scales
{
    /// <summary>
    /// A Mettler-Toledo scale speaking MT-SICS on a serial port (9600 baud, 8N1, XON/XOFF, commands ended by CR LF).
    /// </summary>
    public class MettlerToledoSICS : IScaleDevice
    {
        #region Private fields
        /// <summary>
        /// The end of every command and reply
        /// </summary>
        private const string CrLf = "\r\n";

        /// <summary>
        /// The serial connection to the scale
        /// </summary>
        private readonly IConnectionDevice _port = new SerialPort();

        /// <summary>
        /// The _log level, 0 logs nothing
        /// </summary>
        private readonly int _logLevel;
        #endregion // Private fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MettlerToledoSICS"/> class.
        /// </summary>
        /// <param name="logLevel">The log level, 0 logs nothing.</param>
        /// <param name="portName">The serial port name, e.g. COM3.</param>
        public MettlerToledoSICS(int logLevel, string portName)
        {
            // The serial settings are fixed to what the scale expects; only the port name comes
            // from the caller.
            this._logLevel = logLevel;
            this._port.ConnectionParameters["port"] = portName;
            this._port.ConnectionParameters["baudrate"] = "9600";
            this._port.ConnectionParameters["databits"] = "8";
            this._port.ConnectionParameters["parity"] = "NONE";
            this._port.ConnectionParameters["stopbits"] = "1";
            this._port.ConnectionParameters["timeout"] = "2000";
            this._port.ConnectionParameters["outxonxoff"] = "true";
            this._port.ConnectionParameters["inxonxoff"] = "true";
        }
        #endregion // Constructor

        #region IScaleDevice
        /// <summary>
        /// Gets whether the port to the scale is open
        /// </summary>
        public bool ScaleOperational
        {
            get { return this._port.Connected; }
        }

        /// <summary>
        /// Opens the port and resets the scale ("@"), which answers with its serial number
        /// </summary>
        public bool InitScale(IDeviceLogger logger)
        {
            // The logger is attached only when logging is enabled; with level 0 the port logs
            // nothing.
            if (this._logLevel > 0)
            {
                this._port.SetLogging(logger);
            }

            // Any non-zero result from Connect counts as a failed connection.
            if (this._port.Connect() != 0)
            {
                return false;
            }

            string[] reply = this.Execute("@");
            // The reset succeeds only when the first reply field is I4. Any other reply, or a
            // timeout, closes the port again, so ScaleOperational reports false.
            if (reply.Length == 0 || reply[0] != "I4")
            {
                this._port.Disconnect();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tares the scale ("T"); the scale answers "T S weight unit" when done
        /// </summary>
        public bool TarScale()
        {
            string[] reply = this.Execute("T");
            // Only a stable tare ("T S") counts as success; a dynamic reply, an error reply or a
            // timeout returns false.
            return reply.Length >= 2 && reply[0] == "T" && reply[1] == "S";
        }

        /// <summary>
        /// Reads the current display value ("P")
        /// </summary>
        public IScaleReading GetScaleReading()
        {
            return new ScaleReading("SICS", this.Execute("P"));
        }
        #endregion // IScaleDevice

        #region Private methods
        /// <summary>
        /// Sends a command and splits the reply line into its fields
        /// </summary>
        private string[] Execute(string command)
        {
            // Flushing first keeps stale bytes from an earlier reply from being read as the answer
            // to this command.
            this._port.Flush();
            this._port.WriteData(command + CrLf);
            string reply = string.Empty;
            try
            {
                // Reads accumulate until a whole CR LF terminated line has arrived. A read timeout
                // ends the wait with an empty field list, which every caller treats as failure.
                while (!reply.Contains(CrLf))
                {
                    reply += this._port.ReadData();
                }
            }
            catch (TimeoutException)
            {
                return new string[0];
            }

            // Anything after the first CR LF is dropped, and runs of spaces count as one
            // separator, so "P S      1.2345   mg" yields P, S, 1.2345, mg.
            return reply.Substring(0, reply.IndexOf(CrLf, StringComparison.Ordinal)).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion // Private methods
    }
}

#endregion Namespace JaltaVan.Valviza.Devices.Scales
