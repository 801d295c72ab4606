using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Communications.Lan;
using JaltaVan.Valviza.Devices.Communications.RS232v2;
using JaltaVan.Valviza.Devices.Communications.Serial;
using JaltaVan.Valviza.Devices.Communications.USB;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Logging;

namespace JaltaVan.Valviza.Devices.FilmApplicators
{
    using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;

    /// <summary>
    /// This class is just an abstract class to implement code which should be common
    /// for all film applicator drivers.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "JaltaVan.Valviza.Devices.FilmApplicator")]
    public abstract class FilmApplicatorDriver : IDisposable
    {
        /// <summary>
        /// Entries are queued here and only reach the logger when DumpLog runs.
        /// </summary>
        protected List<ILogEntry> _logEntries = new List<ILogEntry>();

        /// <summary>
        /// Defines a maximum number of ports to scan
        /// </summary>
        protected const int PORTS_TO_SCAN = 20;

        /// <summary>
        /// Logging key.
        /// </summary>
        private const string LogSource = "FilmApplicatorDriver";

        /// <summary>
        /// Container for the connection device (serial / port)
        /// </summary>
        protected IConnectionDevice _myCom;

        /// <summary>
        /// Container for the device logger
        /// </summary>
        protected IDeviceLogger _logFile;

        /// <summary>
        /// Container for the last error occured 
        /// </summary>
        protected string _lastError;

        /// <summary>
        /// Container for the ID of the last error occured
        /// </summary>
        protected int _lastErrorID = 0;

        /// <summary>
        /// Container for the last instruction given
        /// </summary>
        protected string _lastInstruction;

        /// <summary>
        /// container for the ID of the last instruction given
        /// </summary>
        protected int _lastInstructionID = 0;

        /// <summary>
        /// Container for the last instruction picture
        /// </summary>
        protected string _lastInstructionPicture;

        /// <summary>
        /// Container for the ID of the last instruction picture
        /// </summary>
        protected int _lastInstructionPictureID = 0;

        /// <summary>
        /// Container for show only boolean
        /// </summary>
        protected bool _lastInstructionShowOnly;

        /// <summary>
        /// Controls the thread/run stage (is measurement currently done???)
        /// </summary>
        protected int _runStage;

        /// <summary>
        /// Dedicated to the parameters for the film applicator
        /// </summary>
        protected IFilmApplicatorSettings _settings;

        /// <summary>
        /// Holder of resources to give messages
        /// </summary>
        protected ResourceManager _messageManager;

        /// <summary>
        /// Kill all threads
        /// </summary>
        protected bool _abortNow;

        /// <summary>
        /// red the base message (id)
        /// </summary>
        protected int _baseMessageID;

        /// <summary>
        /// red the base picture (id)
        /// </summary>
        protected int _basePictureID;

        /// <summary>
        /// Simple fix to determine the status of initialisation
        /// </summary>
        protected int _initialisationStage;

        /// <summary>
        /// Determines disposing is garanted
        /// </summary>
        private bool _disposing;

        /// <summary>
        /// Determines the disposal is executed
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilmApplicatorDriver"/> class.
        /// </summary>
        public FilmApplicatorDriver()
        {
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>The firmware.</value>
        public string Firmware { get; protected set; } = "UNKNOWN";

        /// <summary>
        /// Gets the Serial number.
        /// </summary>
        /// <value>The Serial.</value>
        public string SerialNumber { get; protected set; } = "UNKNOWN"; 

        /// <summary>
        /// Gets the name of the driver.
        /// </summary>
        /// <value>The name of the driver.</value>
        public string Name { get; protected set; }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public virtual void Dispose()
        {
            // Re-entrant calls made while disposing return without doing anything.
            if (!(this._disposing | this._disposed))
            {
                this._disposing = true;
                this.Release();
                this.Dispose();
                this._disposing = false;
            }
        }

        /// <summary>
        /// For our friends.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            this.Release();
            this._disposed = true;
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public void Abort()
        {
            // The flag is set before the device is aborted, so loops that check _abortNow stop
            // even when no device exists.
            this._abortNow = true;

            this._myCom?.Abort();
        }

        /// <summary>
        /// The DriverAssembly in use
        /// </summary>
        /// <value>dll name.</value>
        public string DriverAssembly
        {
            get
            {
                // FullName starts with the simple assembly name, followed by comma-separated
                // version, culture and key fields. GetExecutingAssembly returns the assembly that
                // contains this base class, which is not necessarily the assembly of a derived
                // driver.
                var paintShopDevice = Assembly.GetExecutingAssembly().FullName.Split(',');

                return paintShopDevice[0] + ".dll";
            }
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            // Disconnect is only called on a device that reports itself as connected.
            if (this._myCom != null && this._myCom.Connected)
            {
                this._myCom.Disconnect();
            }
        }

        /// <summary>
        /// Initializes the specified film applicator driver.
        /// </summary>
        /// <param name="logger">The device logger.</param>
        /// <param name="injectedDevice">The operated connection device.</param>
        /// <returns>True or False.</returns>
        public InitResult Init(IDeviceLogger logger, IConnectionDevice injectedDevice = null)
        {
            // A null device keeps whatever _myCom already holds, so CreateConnectionDevice can
            // still build one from the settings.
            if (null != injectedDevice)
            {
                this._myCom = injectedDevice;
            }

            // The logger is assigned even when null. It is set before Initialize runs, so derived
            // code can already log.
            this._logFile = logger;

            return this.Initialize();
        }

        /// <summary>
        /// Initializes the specified film applicator driver.
        /// </summary>
        /// <returns>True or False.</returns>
        protected abstract InitResult Initialize();

        /// <summary>
        /// Gets the current status of the film applicator.
        /// </summary>
        /// <returns>The current status.</returns>
        public abstract IFilmApplicatorStatus GetCurrentStatus();

        /// <summary>
        /// Releases this instance.
        /// </summary>
        private void Release()
        {
            // Clears a pending abort so the instance does not carry the flag past the release.
            this._abortNow = false;
            
            try
            {
                this._myCom?.Disconnect();
                // The release entry is dumped first, and CloseLog then writes its own closing
                // entry before it drops the logger.
                this._logEntries.Add(new LogInfoEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice"));
                this.DumpLog();
                this.CloseLog();
            }
            catch (Exception e)
            {
                // If disconnecting or logging throws, this entry stays queued in _logEntries until
                // the next DumpLog.
                this._logEntries.Add(new LogErrorEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice failed: " + e.ToString()));
            }
        }

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <value>The last error.</value>
        public string LastError
        {
            get { return this._lastError; }
        }

        /// <summary>
        /// Gets the last error ID.
        /// </summary>
        /// <value>The last error.</value>
        public int LastErrorID
        {
            get { return this._lastErrorID; }
        }

        /// <summary>
        /// Gets the last instruction.
        /// </summary>
        /// <value>The last error.</value>
        public string Instruction
        {
            get { return this._lastInstruction; }
        }

        /// <summary>
        /// Gets the last instruction picture.
        /// </summary>
        /// <value>The last error.</value>
        public string InstructionPicture
        {
            get
            {
                return this._lastInstructionPicture;
            }
        }

        /// <summary>
        /// Gets the last instruction picture id.
        /// </summary>
        /// <value>The last instruction picture id.</value>
        public int InstructionPictureID
        {
            get
            {
                return this._lastInstructionPictureID;
            }
        }

        /// <summary>
        /// Gets the last instruction ID.
        /// </summary>
        /// <value>The last error.</value>
        public int InstructionID
        {
            get { return this._lastInstructionID; }
        }

        /// <summary>
        /// Gets a value indicating whether [instruction show only].
        /// </summary>
        /// <value><c>true</c> if [instruction show only]; otherwise, <c>false</c>.</value>
        public bool InstructionShowOnly
        {
            get
            {
                return this._lastInstructionShowOnly;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show instruction].
        /// </summary>
        /// <value><c>true</c> if [show instruction]; otherwise, <c>false</c>.</value>
        public bool ShowInstruction
        {
            get
            {
                // An empty string, as set by ClearState, means there is no instruction to show.
                return this._lastInstruction.Length > 0;
            }
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public IFilmApplicatorSettings Settings
        {
            get
            {
                return this._settings;
            }

            set
            {
                this._settings = value;
            }
        }

        /// <summary>
        /// Creates the log.
        /// </summary>
        /// <param name="logPath">The log path.</param>
        protected void CreateLog(string logPath)
        {
            // The log is keyed by device type and connection device id, joined by an underscore.
            // This requires _settings and its ConnectionSettings to be set.
            this._logFile = new DeviceLogger(logPath, string.Format("{0}_{1}", this._settings.DeviceType, this._settings.ConnectionSettings.ConnectionDeviceid));
        }

        /// <summary>
        /// Closes the log.
        /// </summary>
        protected void CloseLog()
        {
            // The entry is added before the dump, so it is written while the logger is still
            // assigned.
            this._logEntries.Add(new LogAlwaysEntry("LOG", "CLOSE", "Closing logfile"));
            this.DumpLog();
            // After this, DumpLog drops queued entries without writing them until a new logger is
            // assigned.
            this._logFile = null;
        }

        /// <summary>
        /// Dump log.
        /// </summary>
        protected void DumpLog()
        {
            foreach (var entry in this._logEntries)
            {
                // Entries are written in the order they were queued. With no logger they are
                // discarded by the Clear below.
                this._logFile?.Log(entry, LogSource);
            }

            this._logEntries.Clear();
        }

        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="item">The item.</param>
        /// <param name="text">The text.</param>
        /// <param name="ex">The exception.</param>
        protected void LogException(string action, string item, string text, Exception ex)
        {
            // Only the outermost message carries the text prefix. Each inner exception adds its
            // own entry, outermost first, so text "Read" with messages "A" and then inner "B"
            // gives "Read:A" followed by "B".
            this._logEntries.Add(new LogErrorEntry(action, item, text + ":" + ex.Message));
            
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                this._logEntries.Add(new LogErrorEntry(action, item, ex.Message));
            }
        }

        /// <summary>
        /// Clears the state.
        /// </summary>
        protected void ClearState()
        {
            // Init instruction, error, warning to no problem
            this._lastInstructionID = this._baseMessageID;
            // Both IDs go back to their bases, which mark the state where nothing is shown.
            this._lastInstructionPictureID = this._basePictureID;

            this._lastError = string.Empty;
            this._lastInstruction = string.Empty;
        }

        /// <summary>
        /// Sets the error text.
        /// </summary>
        /// <param name="error">The error.</param>
        protected void SetErrorText(string error)
        {
            string[] parts;

            try
            {
                if (error.Length > 0)
                {
                    parts = this._messageManager.GetString(error).Split(new[] { '-' }, 2);
                }
                else
                {
                    // No Error
                    this._lastErrorID = this._baseMessageID;
                    this._lastError = "No FilmApplicator error data.";
                    this._logEntries.Add(new LogErrorEntry("ANY", "ERROR", this._lastError));
                    return;
                }
            }
            catch (NullReferenceException)
            {
                this._lastErrorID = this._baseMessageID;
                this._lastError = "Missing error description for error " + error;
                this._logEntries.Add(new LogErrorEntry("ANY", "ERROR", this._lastError));
                return;
            }

            if (parts[1] != String.Empty)
            {
                // The resource text has the form "<number>-<text>" and is split at the first '-'
                // only, so the text may itself contain hyphens. The number is offset by the base,
                // so "12-Door open" with _baseMessageID 1000 gives ID 1012 and the text "Door
                // open".
                this._lastErrorID = Convert.ToInt32(parts[0]) + this._baseMessageID;
                this._lastError = parts[1];
            }
            else
            {
                // A resource that has a number but no text after the dash is treated like a
                // missing description.
                this._lastErrorID = this._baseMessageID;
                this._lastError = "Missing error description for error " + error;
            }

            this._logEntries.Add(new LogErrorEntry("ANY", "ERROR", this._lastError));
        }

        /// <summary>
        /// Sets the instruction text.
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        protected void SetInstructionText(string instruction)
        {
            string[] parts;

            try
            {
                parts = this._messageManager.GetString(instruction).Split(new[] { '-' }, 2);
            }
            catch (NullReferenceException)
            {
                // The fallback ID is the base plus one, so it differs from the base ID that
                // ClearState uses for "no instruction". Unlike errors, a found instruction is not
                // queued in the log.
                this._lastInstructionID = this._baseMessageID + 1;
                this._lastInstruction = "Missing description for instruction " + instruction;
                this._logEntries.Add(new LogErrorEntry("ANY", "INSTRUCTION", this._lastInstruction));
                return;
            }
            
            if (parts[1] != String.Empty)
            {
                // Uses the same "<number>-<text>" format and base offset as SetErrorText.
                this._lastInstructionID = Convert.ToInt32(parts[0]) + this._baseMessageID;
                this._lastInstruction = parts[1];
            }
            else
            {
                this._lastInstructionID = this._baseMessageID + 1;
                this._lastInstruction = "Missing description for instruction " + instruction;
            }
        }

        /// <summary>
        /// Creates the connection device.
        /// </summary>
        protected void CreateConnectionDevice()
        {
            // A device is created only when settings exist and none is present yet, so a device
            // injected through Init is kept.
            if (null != this._settings && null == this._myCom)
            {
                switch (this._settings.ConnectionSettings.ConnectionDevice)
                {
                    case ConnectionDeviceClasses.SerialPortUlc:
                        // Using uLc driver for Omega port
                        this._myCom = new UlcSerialPort();
                        break;
                    case ConnectionDeviceClasses.SerialPort:
                        this._myCom = new SerialPort();
                        break;
                    // The resume variant uses the same SerialPort class as the plain serial port.
                    // Unknown values also fall back to SerialPort.
                    case ConnectionDeviceClasses.SerialPortResume:
                        this._myCom = new SerialPort();
                        break;
                    case ConnectionDeviceClasses.TcpIpPort:
                        this._myCom = new TcpIp();
                        break;
                    case ConnectionDeviceClasses.UsbPort:
                        this._myCom = new USB();
                        break;
                    default:
                        this._myCom = new SerialPort();
                        break;
                }

                // The logger is handed over once, at creation. A logger assigned later, for
                // example by CreateLog, does not reach the device.
                this._myCom.SetLogging(this._logFile);
            }
        }
    }
}
