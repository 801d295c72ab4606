using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Communications.Lan;
using JaltaVan.Valviza.Devices.Communications.RS232v2;
using JaltaVan.Valviza.Devices.Communications.USB;
using JaltaVan.Valviza.Devices.Logging;
using ParameterEnums = JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Spectros
{   /// <summary>
    /// Driver abstract implementation for physical devices
    /// </summary>
    public abstract class SPM_Physical_Driver : SPM_Driver, IDisposable
    {
        private const string LogSource = "SpectroDriver";
        #region Members Fields

        /// <summary>
        /// Firmware and SerialNumber report "UNKNOWN" until a subclass assigns these fields.
        /// </summary>
        protected string _firmware = "UNKNOWN";
        protected string _serialNumber = "UNKNOWN";
        protected IConnectionDevice _myCom;
        protected IDeviceLogger _logFile;
        protected string _lastError;
        protected int _lastErrorID;
        protected string _lastSpectroResponse;
        protected string _lastSpectroRawResponse;
        protected string[] _lastSpectroResponseSplit;
        protected string _lastSpectroError;
        protected string _lastInstruction;
        protected int _lastInstructionID;
        protected string _lastInstructionPicture;
        protected int _lastInstructionPictureID;
        protected bool _lastInstructionShowOnly;
        protected int _calibrationStage;
        protected int _measureStage;
        protected int _resetStage;
        protected ISpectroParameters _spectroParameters;
        protected string _lastMeasurementData;
        protected string _lastMeasurementDataSCE;
        protected Dictionary<string, string> _lastMeasurementProperties;
        protected Dictionary<string, string> _calibrationProperties;
        protected string _lastLab65_10;
        protected ResourceManager _messageManager;
        protected bool _abortNow;
        protected int _baseMessageID;
        protected int _basePictureID;
        /// <summary>
        /// Log entries are buffered here and only reach the logger when DumpLog runs; DumpLog
        /// clears the buffer even when no logger is set, so anything buffered then is lost.
        /// </summary>
        protected List<ILogEntry> _logEntries = new List<ILogEntry>();
        protected Thread _pollingThread;
        private bool _disposing;
        private bool _disposed;
        protected ISimpleCalculator _calculator;
        protected int _defaultWaitTime = 200;

        #endregion

        #region Constants
        protected readonly char LF = Convert.ToChar(10);
        protected const char CR = (char)13;

        protected readonly int PORTS_TO_SCAN = 20; // maximum to start looking for the spectro
        #endregion

        #region Ctor/Dispose

        /// <summary>
        /// Constructs the physical spectro
        /// </summary>
        public SPM_Physical_Driver()
        {
        }

        /// <summary>
        /// Disposes the class
        /// </summary>
        public virtual void Dispose()
        {
            // & evaluates both operands, which is harmless here because both are plain bool
            // fields.
            if (!_disposing & !_disposed)
            {
                _disposing = true;    // Signal we're disposing
                Release();            // Make sure our managed objects are freed
                // The _disposing flag blocks re-entry while Release runs, so the cleanup inside
                // this branch runs at most once per outer call.
                Dispose();
                _disposing = false;   // Signal we've finished disposing()
            }
        }
        /// <summary>
        /// The bulk of the clean-up code is implemented in Dispose(bool)
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            Release();
            _disposed = true;         // Note disposing has been done.
        }

        #endregion

        #region ISpectroDriver_Supporting Members

        #region Properties

        /// <summary>
        /// The spectrophotometer firmware revision. This property can be used from the Init() method onwards.
        /// </summary>
        public string Firmware
        {
            get { return _firmware; }
        }

        /// <summary>
        /// The Spectrophotometer serial number. This property can be used from the Init() method onwards.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the AbortNow flag, to force the spectrophotometer to exit a measurement cycle and wait for the user to press next to start and new measurement. This flag will be reset by the method call Measure(0) each time a measurement sequence is started.
        /// </summary>
        public void Abort()
        {
            // The flag is set before the connection abort so that a measurement loop woken by the
            // abort already sees it. _myCom must exist, or this throws.
            _abortNow = true;
            _myCom.Abort();
        }

        /// <summary>
        /// Gets the assembly of the driver for HDS running purpose to load it deep in the mother afterwards
        /// </summary>
        public string DriverAssembly
        {
            get
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                return executingAssembly.FullName.Split(',')[0] + ".dll";
            }
        }

        /// <summary>
        /// Disconnects the photometer from the computer. This method should close the port to the photometer.
        /// </summary>
        public void Disconnect()
        {
            if ((_myCom != null) && (_myCom.Connected == true))
            {
                _myCom.Disconnect();
            }
        }
        /// <summary>
        /// Initializes communication with the Spectrophotometer. This method qeueried the device for firmware information, serial number and configration SPM_Physical_Driveruration settings such as the last calibration date.
        /// </summary>
        /// <param name="logger">IDeviceLogger injected device</param>
        /// <param name="calculator">Simple calculator injected device implementing ISimpleCalculator</param>
        /// <param name="injectedDevice">if the connection is injected the device is not created by the driver and needs to be passed through. For boot strapping purpose you can also pass it in the init call</param>
        /// <returns>InitResult Ok, or initialisation failure. 
        ///     If ReportCancel is set to true in the calling program, the driver may also return InitResult.UserCancelled return.</returns>
        public InitResult Init(
            IDeviceLogger logger,
            ISimpleCalculator calculator,
            IConnectionDevice injectedDevice)
        {
            // This is assigned before delegating because CreateConnectionDevice only builds a
            // device while _myCom is null, so an injected device is kept.
            _myCom = injectedDevice;

            return Init(
                logger,
                calculator);
        }


        /// <summary>
        /// Initializes communication with the Spectrophotometer. This method qeueried the device for firmware information, serial number and configration SPM_Physical_Driveruration settings such as the last calibration date.
        /// </summary>
        /// <param name="logger">IDeviceLogger injected device</param>
        /// <param name="calculator">Simple calculator injected device implementing ISimpleCalculator</param>
        /// <returns>InitResult Ok, or initialisation failure. 
        ///     If ReportCancel is set to true in the calling program, the driver may also return InitResult.UserCancelled return.</returns>
        public InitResult Init(
            IDeviceLogger logger,
            ISimpleCalculator calculator)
        {
            // The logger and calculator are stored before Initialize runs, so device-specific
            // start-up and CreateConnectionDevice can already use them.
            _logFile = logger;
            _calculator = calculator;

            // Parameters must be set before Init; a null _spectroParameters throws here.
            _baseMessageID = _spectroParameters.SpectroBaseMessageId;
            _basePictureID = _spectroParameters.SpectroBasePictureId;

            return Initialize();
        }

        /// <summary>
        /// Device specific initialisation
        /// </summary>
        /// <returns>Result of the initialisation</returns>
        protected abstract InitResult Initialize();

        private void Release()
        {
            _abortNow = false;

            try
            {
                try
                {
                    if (_pollingThread != null)
                    {
                        // The polling thread is stopped before the port is disconnected. Any
                        // failure while stopping it is swallowed so that the disconnect and log
                        // flush still happen.
                        _pollingThread.Abort();
                    }

                }
                catch
                { }
                if (_myCom != null)
                {
                    _myCom.Disconnect();
                }

                _logEntries.Add(new LogInfoEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice"));


                // DumpLog writes the queued entries while the logger is still set. CloseLog then
                // queues a closing entry, flushes again and drops the logger.
                DumpLog();
                CloseLog();


            }
            catch (Exception ex)
            {
                // This entry is added after the log may already be closed, so it is only written
                // if a later DumpLog runs with a logger set.
                _logEntries.Add(new LogErrorEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice failed: " + ex.ToString()));
            }
        }
        /// <summary>
        /// Measures the spectro
        /// </summary>
        /// <param name="stage">Start, Next and End (or abort)</param>
        /// <returns>Result of measurement</returns>
        public MeasureResult Measure(MeasureStage stage)
        {
            ClearState();

            // End is handled before the connection check so that a sequence can be ended even when
            // the device is disconnected.
            if (stage == MeasureStage.End)
            {
                return MeasureEnd();
            }
            
            if (!SpectroConnected())
            {
                return MeasureResult.NotConnected;
            }

            // This is reached only when connected; a not-connected return happens before it, so
            // the error text from SpectroConnected survives.
            ClearState();

            switch (stage)
            {
                case MeasureStage.Start:
                    // Start and Direct clear the abort flag. Next leaves it alone, so an Abort
                    // between stages is still seen by MeasureNext.
                    _abortNow = false;
                    return MeasureStart();

                case MeasureStage.Direct:
                    // start the lamp, as the spectro is not in a waiting state
                    _abortNow = false;
                    return MeasureStartDirect();

                case MeasureStage.Next:
                    return MeasureNext();
            }

            // Any stage not listed above ends up here.
            return MeasureResult.SystemError;
        }

        /// <summary>
        /// Starts a measurement. This method returns a MeasureResult.Ready if the spectrorphotometer is waiting on command from the user.
        /// As measurements usually take some time to complete, this method will return MeasureResult.Lamp if statisfactory calibration data is not availale for the selected measurement mode. The driver will carry out an automatic calibration and return either MeasureResult.Ready if the measurement instrument is standing by, MeasureResult.Timeout if the user failed to put the instrument on the (white) colour chip.
        /// This method is vital in the measurement sequence and may report time progress during the measurement in Measure.Progres variable if desired. For this purpose the hasReporCancel property must be set to true.
        /// </summary>
        /// <returns></returns>
        protected abstract MeasureResult MeasureStart();

        protected abstract MeasureResult MeasureStartDirect();

        /// <summary>
        /// Continues a Spectrophotometer measurement cycle. This method actually collects the measurement data from the device, stores it in an observable variable: Measure.Readings. The result can e.g. be evaluated on the SPM_Physical_Driverplay of a computer and even be graphically displayed to the operator.
        /// The method waits for a specified time-out to allow the user to put the spectrophotometer on the surface to measure. This time-out should primarily be set in the Init() method, as laid down in the driver specification.
        /// </summary>
        /// <returns></returns>
        protected abstract MeasureResult MeasureNext();

        /// <summary>
        /// Returns if a calibration is needed.
        /// </summary>
        /// <returns>True if calibration is needed, false if not</returns>
        public bool RequiresCalibration()
        {
            return !GetCalibrationsState();
        }

        /// <summary>
        /// Checks the calibration state
        /// </summary>
        /// <returns>True if the calibration is valid, false if not</returns>
        protected abstract bool GetCalibrationsState();

        #endregion

        #region Properties

        /// <summary>
        /// Lab for D65/10
        /// </summary>
        public string LastLabD65_10
        {
            get { return _lastLab65_10; }
        }

        /// <summary>
        /// Error string
        /// </summary>
        public string LastError
        {
            get { return _lastError; }
        }
        /// <summary>
        /// Error ID
        /// </summary>
        public int LastErrorID
        {
            get { return _lastErrorID; }
        }

        /// <summary>
        /// Instruction text
        /// </summary>
        public string Instruction
        {
            get { return _lastInstruction; }
        }

        /// <summary>
        /// Instruction picture filename
        /// </summary>
        public string InstructionPicture
        {
            get { return _lastInstructionPicture; }
        }

        /// <summary>
        /// Instruction picture resource ID
        /// </summary>
        public int InstructionPictureID
        {
            get { return _lastInstructionPictureID; }
        }

        /// <summary>
        /// Instruction ID
        /// </summary>
        public int InstructionID
        {
            get { return _lastInstructionID; }
        }
        /// <summary>
        /// Should this instruction be shown only
        /// </summary>
        public bool InstructionShowOnly
        {
            get { return _lastInstructionShowOnly; }
        }
        /// <summary>
        /// Boolean that shows whether an instruction is available
        /// </summary>
        public bool ShowInstruction
        {
            // This needs _lastInstruction to be non-null, which holds once ClearState or
            // SetInstructionText has run.
            get { return _lastInstruction.Length > 0; }
        }

        /// <summary>
        /// Spectrophotometer Parameters for init and additional SPM_Physical_Driveruration options
        /// </summary>
        public ISpectroParameters Parameters
        {
            get
            {
                return _spectroParameters;
            }
            set
            {
                _spectroParameters = value;
            }
        }
        /// <summary>
        /// Getter for calibration state data
        /// </summary>
        public Dictionary<string, string> GetCalibrationData
        {
            get
            {
                return _calibrationProperties;
            }
        }
        #endregion

        #region Support

        /// <summary>
        /// Ends the measurement sequence in a controlled mannor. Spectrophotometers that do not support this feature should overwrite this function. This will make sure that a call to Measure(MeasureStage.End) will actuly return in the defined timeout.
        /// </summary>
        /// <returns>MeasureResult.End</returns>
        protected virtual MeasureResult MeasureEnd()
        {
            // Resets the stage counter, so the next sequence begins from stage 0.
            _measureStage = 0;

            return MeasureResult.End;
        }

        /// <summary>
        /// Returns the spectro folder
        /// </summary>
        /// <returns>The plate calibration reference path, or C:\Mix2WinNext\Temp when it is not set</returns>
        protected string GetSpectroFolder()
        {
            var path = @"C:\Mix2WinNext\Temp";
            // Null, empty or whitespace-only paths fall back to the fixed folder. The folder is
            // created on every call, so callers can write to it straight away.
            if (!string.IsNullOrWhiteSpace(_spectroParameters.PlateCalRefPath))
            {
                path = _spectroParameters.PlateCalRefPath;
            }
            Utils.CreateFolder(path);
            return path;
        }

        /// <summary>
        /// Default Async poll procedure
        /// </summary>
        /// <param name="timeOut">time out in ms</param>
        protected void DoPoll(int timeOut)
        {
            // The timeout and a fresh event are set before the thread starts, so the poll sees
            // them, and a signal left from an earlier poll cannot release this wait.
            _myCom.Timeout = timeOut;
            _myCom.ARE = new AutoResetEvent(false);
            _pollingThread = new Thread(_myCom.Async_Poll)
            {
                Name = "PollingThread",
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture
            };

            _pollingThread.Start();

            // This blocks the calling thread until Async_Poll sets the event.
            _myCom.ARE.WaitOne(); // wait for the poll to end
        }

        /// <summary>
        /// Creates a logfile
        /// </summary>
        /// <param name="logPath">path to save the log file</param>
        protected void CreateLog(string logPath)
        {
            // The log name combines the spectro type and serial number, e.g. type "X" and serial
            // "123" give "X_123".
            _logFile = new DeviceLogger(logPath,
                _spectroParameters.SpectroType + "_" + _spectroParameters.SpectroSerialNumber);
        }
        /// <summary>
        /// Closes the logfile
        /// </summary>
        protected void CloseLog()
        {
            _logEntries.Add(new LogAlwaysEntry("LOG", "CLOSE", "Closing logfile"));
            DumpLog();
            _logFile = null;
        }

        protected void DumpLog()
        {
            foreach (var entry in _logEntries)
            {
                // With no logger set, entries are silently dropped but the buffer is still
                // cleared.
                _logFile?.Log(entry, LogSource);
            }

            _logEntries.Clear();
        }

        /// <summary>
        /// Logs a measurement
        /// </summary>
        /// <param name="calibration">calibration check</param>
        protected void LogMeasurement(bool calibration)
        {
            try
            {
                // The fields are tab-separated: the calibration flag, the raw measurement data,
                // then Lab D65/10.
                _logEntries.Add(
                    new LogInfoEntry(
                        "MEASUREMENT",
                        "REFLECTIONS", 
                        "Calibration:" + calibration + "\t" + _lastMeasurementData + "\t" + _lastLab65_10)
                    );
            }
            catch (Exception x)
            {
                _logEntries.Add(new LogErrorEntry("MEASUREMENT", "CANNOT LOG MEASUREMENT", x.Message));
            }

            DumpLog();
        }
        /// <summary>
        /// Log calibration
        /// </summary>
        protected void LogCalibration()
        {
            try
            {
                _logEntries.Add(new LogInfoEntry("CALIBRATE", "WHITE REFLECTIONS", _lastMeasurementData));
            }
            catch (Exception x)
            {
                _logEntries.Add(new LogErrorEntry("CALIBRATE", "CANNOT LOG WHITE REFLECTIONS", x.Message));
            }

            DumpLog();
        }

        /// <summary>
        /// Exceptions error logging
        /// </summary>
        /// <param name="action">calibrate/measure/init</param>
        /// <param name="item">failed item</param>
        /// <param name="text">failure text</param>
        /// <param name="ex">exception</param>
        protected void LogException(string action, string item, string text, Exception ex)
        {
            // Only the outermost message carries the caller's text prefix; each inner exception is
            // logged as its own entry with the same action and item.
            _logEntries.Add(new LogErrorEntry(action, item, text + ":" + ex.Message));
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                _logEntries.Add(new LogErrorEntry(action, item, ex.Message));
            }
        }

        /// <summary>
        /// Clears driver state
        /// </summary>
        protected void ClearState()
        {
            // Instruction and picture IDs fall back to their base IDs, meaning no specific message
            // is set.
            _lastInstructionID = _baseMessageID;
            _lastInstructionPictureID = _basePictureID;
            _lastError = "";
            _lastSpectroError = "";
            _lastSpectroResponse = "";
            _lastInstruction = "";
        }

        /// <summary>
        /// Returns wether spectrophotometer is set and connected
        /// </summary>
        /// <returns>Reports status of connection</returns>
        protected virtual bool SpectroConnected()
        {
            // Each failure leaves its reason in LastError for the caller.
            if (_myCom == null)
            {
                _lastError = "Communications device not set";
                return false;
            }
            if (_myCom.Connected != true)
            {
                _lastError = "Communications device not connected";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sets the error text using the base message ID.
        /// </summary>
        /// <param name="error">Error text, missing IDs will yield: Missing error description</param>
        protected void SetErrorText(string error)
        {
            string[] errorText;
            try
            {
                // An empty code is reported as "no error data" without consulting the resource
                // manager.
                if (error.Length > 0)
                {
                    // Resources have the form "<offset>-<text>", and the split keeps any later
                    // dashes in the text. For example, "12-Lamp-check" with base 3000 gives ID
                    // 3012 and text "Lamp-check". An unknown key makes GetString return null, so
                    // Split throws the NullReferenceException caught below.
                    errorText = _messageManager.GetString(error).Split(new[] { '-' }, 2);
                }
                else
                {
                    _lastErrorID = _baseMessageID;
                    _lastError = "No spectro error data.";
                    _logEntries.Add(new LogErrorEntry("ANY", "ERROR", _lastError));
                    return;
                }
                
            }
            catch (NullReferenceException)
            {
                _lastErrorID = _baseMessageID;
                _lastError = "Missing error description for error " + error;
                _logEntries.Add(new LogErrorEntry("ANY", "ERROR", _lastError));
                return;
            }

            if (errorText[1] != "")
            {
                // The numeric part must parse as an integer, or Convert.ToInt32 throws.
                _lastErrorID = Convert.ToInt32(errorText[0]) + _baseMessageID;
                _lastError = errorText[1];
            }
            else
            {
                // A resource with nothing after the dash is treated the same as a missing one.
                _lastErrorID = _baseMessageID;
                _lastError = "Missing error description for error " + error;
            }
            _logEntries.Add(new LogErrorEntry("ANY", "ERROR", _lastError));
        }
        /// <summary>
        /// Sets the instruction text using a text id
        /// </summary>
        /// <param name="instruction"></param>
        protected void SetInstructionText(string instruction)
        {
            string[] instructionText;
            try
            {
                // The format and offset rules are the same as for errors; an unknown key reaches
                // the catch through the null returned by GetString.
                instructionText = _messageManager.GetString(instruction).Split(new[] { '-' }, 2);
            }
            catch (NullReferenceException)
            {
                // Missing instructions map to base + 1, while missing errors map to the base ID,
                // so the two fallbacks stay distinguishable.
                _lastInstructionID = _baseMessageID + 1;
                _lastInstruction = "Missing description for instruction " + instruction;
                _logEntries.Add(new LogErrorEntry("ANY", "INSTRUCTION", _lastInstruction));
                return;
            }

            if (instructionText[1] != "")
            {
                _lastInstructionID = Convert.ToInt32(instructionText[0]) + _baseMessageID;
                _lastInstruction = instructionText[1];
            }
            else
            {
                _lastInstructionID = _baseMessageID + 1;
                _lastInstruction = "Missing description for instruction " + instruction;
            }
        }

        /// <summary>
        /// Creates the device
        /// </summary>
        protected void CreateConnectionDevice()
        {
            // An existing device, for example one injected through Init, is never replaced.
            // Nothing is created when no parameters are set.
            if (_spectroParameters != null && _myCom == null)
            {
                switch (_spectroParameters.ConnectionDeviceClass)
                {

                    case ParameterEnums.ConnectionDeviceClasses.IDeviceSerialCom:
                        {
                            _myCom = new SerialPort();
                            break;
                        }
                    case ParameterEnums.ConnectionDeviceClasses.IDeviceVirtualCom:
                        {
                            // Virtual COM ports use the same serial implementation as physical
                            // ones.
                            _myCom = new SerialPort();
                            break;
                        }
                    case ParameterEnums.ConnectionDeviceClasses.IDeviceTcp:
                        {
                            _myCom = new TcpIp();
                            break;
                        }
                    case ParameterEnums.ConnectionDeviceClasses.IDeviceUsb:
                        {
                            _myCom = new USB();
                            break;
                        }
                    default:
                        {
                            // Unlisted classes fall back to a serial port.
                            _myCom = new SerialPort();
                            break;
                        }
                }
                // This passes on whichever logger is set at this point, so the logger must be
                // assigned before this method is called.
                _myCom.SetLogging(_logFile);

            }
        }
        #endregion

        #endregion
    }
}
