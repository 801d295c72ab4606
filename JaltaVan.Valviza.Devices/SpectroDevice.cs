/*
 * Wraps a spectro driver, chosen and loaded from the spectro parameters, behind a
 * command-and-event API for selecting, releasing, clearing the database, resetting, measuring and
 * calibrating. Each Start method marks the device busy, records the action name, calls the
 * driver's opening stage, and reports the driver's result as a StateChanged message read from the
 * Strings resource and, depending on the result, a step or finished event. A step event means the
 * driver has issued an instruction, and the caller drives the next stage through the matching
 * SpectroNext method; the busy guard lets that call through when the device is idle or the same
 * action is running, and the finished handlers clear the busy flags. The last error and the last
 * instruction live in shared fields that CreateArgs summarises for subscribers and that the
 * SpectroMessage and Instruction properties expose. Abort only sets a flag, so the next completion
 * handler raises Aborted instead of its own event.
 */
namespace JaltaVan.Valviza.Devices
{
    using Configuration;
    using Interfacing;
    using Interop;
    using Interop.Communications;
    using Interop.Interfacing;
    using Interop.Logging;
    using Interop.Processing;
    using Interop.Spectros.Interfacing;
    using Logging;
    using Processing;
    using Spectros.Interfacing;
    using Spectros.SPM_DF100_Driver;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Represent a Spectro Device
    /// </summary>
    public class SpectroDevice : ISpectroDevice
    {
        /// <summary>
        /// Passed as the source name with every entry that LogThis sends to the device logger.
        /// </summary>
        private const string LogSource = "SpectroDevice";

        /// <summary>
        /// Reads the "JaltaVan.Valviza.Devices.Strings" resources of this assembly; GetMessage
        /// expects each entry as "number-description".
        /// </summary>
        private ResourceManager _messageManager;

        /// <summary>
        /// The loaded driver. The constructor sets it, SpectroSelect replaces it, and
        /// SpectroRelease or a failed initialisation sets it to null. The property getters and
        /// GetMeasurement check for null, but the DB clear, reset, measure and calibrate methods
        /// call into it directly, so they are meant to follow a successful SpectroSelect.
        /// </summary>
        private ISpectroDriver _currentSpectro;

        /// <summary>
        /// Name of the running operation ("CONNECT", "RELEASE", "DBCLEAR", "RESET", "MEASURE",
        /// "CALIBRATE"), or "NONE" after ClearFlags. It is the context of every log entry and is
        /// what lets a SpectroNext method proceed while _busy is still set.
        /// </summary>
        private string _currentAction = string.Empty;

        /// <summary>
        /// Set by Abort and cleared by ClearFlags; while it is set, each completion handler raises
        /// Aborted instead of its normal event.
        /// </summary>
        private bool _abortNow;
        /// <summary>
        /// Set when an operation starts and cleared by ClearFlags in the final handlers; the step
        /// handlers leave it set so that only the matching SpectroNext method passes the guard.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Error exposed through SpectroMessage. ClearState resets it to an empty description, and
        /// SetLastError fills it from the driver. CreateArgs reads its Description whenever an
        /// event reports failure.
        /// </summary>
        private IMessageInfo _lastError;

        /// <summary>
        /// Instruction exposed through Instruction; replaced on every stage result that carries
        /// one, and read by CreateArgs to set InstructionsAvailable.
        /// </summary>
        private IInstructionInfo _instruction;

        /// <summary>
        /// The constructor overwrites this default instance with the supplied definition; it is
        /// handed to the driver before every Init and read for log names and measurement logging.
        /// </summary>
        private ISpectroParameters _parameterInfo = new SpectroParameters();

        /// <summary>
        /// Offset added to every message number that GetMessage parses; it is also the ID used for
        /// fallback messages and for the error that ClearState sets.
        /// </summary>
        private int _baseMessageID;
        /// <summary>
        /// Created in SpectroSelect. LogThis drops entries while it is null, so nothing is logged
        /// before the first select.
        /// </summary>
        private IDeviceLogger _logger;
        /// <summary>
        /// Handed to the driver's Init and used to turn 10 nm reflection data into the 20 nm row of
        /// the measurement log.
        /// </summary>
        private readonly ISimpleCalculator _calculator;
        /// <summary>
        /// The On... handlers below raise these events with arguments from CreateArgs. A
        /// StepFinished event tells the caller to act on the instruction and then call the matching
        /// SpectroNext method; a Finished event ends the operation.
        /// </summary>
        public event DeviceSelectedEventHandler SpectroSelected;

        public event DeviceReleasedEventHandler SpectroReleased;

        public event DBClearStepFinishedEventHandler DBClearStepFinished;

        public event DBClearFinishedEventHandler DBClearFinished;

        public event ResetStepFinishedEventHandler ResetStepFinished;

        public event ResetFinishedEventHandler ResetFinished;

        public event MeasurementStepFinishedEventHandler MeasurementStepFinished;

        public event MeasurementFinishedEventHandler MeasurementFinished;

        public event CalibrationStepFinishedEventHandler CalibrationStepFinished;

        public event CalibrationFinishedEventHandler CalibrationFinished;

        public event AbortedEventHandler Aborted;

        public event StateChangedEventHandler StateChanged;

        /// <summary>
        /// Stores the parameters and calculator, prepares the message resources, and loads a driver
        /// for the configured type without connecting it. SpectroSelect later disposes this driver
        /// and loads a fresh one before initialising it.
        /// </summary>
        public SpectroDevice(SpectroParameters spectroDefinition, ISimpleCalculator calculator)
        {
            // Must run before LoadSpectroDriver below, which reads the spectro type from these
            // parameters.
            _parameterInfo = spectroDefinition;
            _calculator = calculator;

            LoadMessages();

            _currentSpectro = new SpectroProvider().LoadSpectroDriver(_parameterInfo);
        }
        /// <summary>
        /// Optional connection device. When it is set before SpectroSelect, the driver is
        /// initialised through the Init overload that takes it; otherwise the plain Init is used.
        /// </summary>
        IConnectionDevice _injectedDevice;
        public IConnectionDevice InjectedDevice { set { _injectedDevice = value; } }

        #region OnEvents

        /// <summary>
        /// Builds the arguments from the message ID and description; the verbose log line is
        /// written only when a subscriber exists.
        /// </summary>
        internal void OnStateChanged(MessageInfo currentState)
        {
            var eventArgs = new StateChangedEventArgs();
            eventArgs.SetCurrentState(currentState.ID, currentState.Description);

            //register own event;
            if (StateChanged != null)
            {
                StateChanged(this, eventArgs);
                LogThis(new LogVerboseEntry(_currentAction, "StateChanged", currentState.ID + " - " + currentState.Description));
            }
        }

        /// <summary>
        /// Clears the busy and abort flags first, so the device accepts new commands even if a
        /// subscriber calls back into it.
        /// </summary>
        internal void OnAborted()
        {
            ClearFlags();

            if (Aborted != null)
            {
                var eventArgs = new SpectroEventArgs();
                // Aborted is reported as a success with no instruction and no error, whatever the
                // driver's last state.
                eventArgs.SetSuccess(true);
                eventArgs.SetInstructionsAvailable(false);
                eventArgs.SetLastErrorAvailable(false);

                LogThis(new LogVerboseEntry(_currentAction, "AbortFinished", ""));

                Aborted(this, eventArgs);
            }
            else
            {
                LogThis(new LogVerboseEntry(_currentAction, "Subscribers", "None"));
            }

            // The "Aborted" state message is raised whether or not anyone subscribed to Aborted.
            OnStateChanged(GetMessage("Aborted"));
        }

        /// <summary>
        /// Completion handler for release. In both branches the flags are cleared; a pending abort
        /// turns the result into an Aborted event instead.
        /// </summary>
        internal void OnSpectroReleased(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (SpectroReleased != null)
                {
                    // ClearFlags has already set the action to "NONE", so this entry, like those
                    // in the other final handlers, is logged under "NONE".
                    LogThis(new LogVerboseEntry(_currentAction, "SpectroReleased", "Success: " + success));

                    SpectroReleased(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Returns the device to idle; called by every final handler and by OnAborted, but not by
        /// the step handlers.
        /// </summary>
        private void ClearFlags()
        {
            _abortNow = false;
            _busy = false;
            _currentAction = "NONE";
        }

        /// <summary>
        /// Completion handler for SpectroSelect; it follows the same abort-or-report pattern as
        /// OnSpectroReleased.
        /// </summary>
        internal void OnSpectroSelected(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (SpectroSelected != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "SpectroSelected", "Success: " + success));

                    SpectroSelected(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Final handler for a DB clear; clearing the flags here ends the DBCLEAR action, so
        /// SpectroNextDBClearStep is no longer tied to it.
        /// </summary>
        internal void OnDBClearFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (DBClearFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "DBClearFinished", "Success: " + success));

                    DBClearFinished(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Step handler: it leaves _busy and _currentAction untouched so that
        /// SpectroNextDBClearStep can continue. On abort, OnAborted clears them instead.
        /// </summary>
        internal void OnDBClearStepFinished(bool success)
        {
            if (!_abortNow)
            {
                if (DBClearStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "DBClearStepFinished", "Success: " + success));

                    DBClearStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Final handler for a reset; it clears the flags before raising ResetFinished.
        /// </summary>
        internal void OnResetFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (ResetFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "ResetFinished", "Success: " + success));

                    ResetFinished(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Step handler for reset; it keeps the RESET action alive for SpectroNextResetStep.
        /// </summary>
        internal void OnResetStepFinished(bool success)
        {
            if (!_abortNow)
            {
                if (ResetStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "ResetStepFinished", "Success: " + success));

                    ResetStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Step handler for measurement; it keeps the MEASURE action alive for
        /// SpectroNextMeasurementStep.
        /// </summary>
        internal void OnMeasurementStepFinished(bool success)
        {
            if (!_abortNow)
            {
                if (MeasurementStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "MeasurementStepFinished", "Success: " + success));

                    MeasurementStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Final handler for a measurement. When measurement logging is enabled, it appends the
        /// measurement to MeasureLog.txt before raising MeasurementFinished.
        /// </summary>
        internal void OnMeasurementFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                // Logging needs a driver, the LogMeasurements switch and a non-empty folder path;
                // if any of these is missing, only the event is raised.
                if (_currentSpectro != null &&_parameterInfo.LogMeasurements && !string.IsNullOrEmpty(_parameterInfo.LogMeasurementsPath))
                {
                    try
                    {
                        Common.Utils.CreateFolder(_parameterInfo.LogMeasurementsPath);

                        // Reads the current measurement from the driver, the same call
                        // GetMeasurement makes, so the log holds what subscribers will fetch.
                        var logData = _currentSpectro.Measurement(string.Empty);
                        // The header gains one wavelength column per reflection in the loop below,
                        // so its width matches the data row of this measurement.
                        string titleLine = "TimeStamp\tSucces\tOrigin\tSpectro\tStartWave\tEndWave\tWaveInterval";

                        string timestamp = DateTime.Now.ToString();
                        string dataLine = timestamp;
                        dataLine += "\t" + success;
                        dataLine += "\tSpectro";
                        dataLine += "\t" + _parameterInfo.SpectroType;
                        dataLine += "\t" + logData.StartWavelength;
                        dataLine += "\t" + logData.EndWavelength;
                        dataLine += "\t" + logData.WavelengthInterval;
                        for (int i = 0; i < logData.Reflections.Length; i++)
                        {
                            // Column wavelength for reflection i. With StartWavelength 400 and
                            // WavelengthInterval 10, index 3 gives 400 + 3*10 = 430.
                            int waveLength = logData.StartWavelength + (i * logData.WavelengthInterval);
                            titleLine += "\t" + waveLength;

                            dataLine += "\t" + logData.Reflections[i];
                        }

                        // Second row with origin "Calculated" and a fixed interval of 20; it is
                        // filled and written only when the measured interval is 10.
                        string extraLine = timestamp + "\t" + success + "\tCalculated";
                        extraLine += "\t" + _parameterInfo.SpectroType;
                        extraLine += "\t" + logData.StartWavelength;
                        extraLine += "\t" + logData.EndWavelength;
                        extraLine += "\t20";
                        if (logData.WavelengthInterval == 10)
                        {
                            // The calculator converts the 10 nm reflections into the 20 nm range
                            // that this row holds.
                            double[] data20Nm = _calculator.ConvertReflectionRange(logData.Reflections);
                            for (int i = 0; i < data20Nm.Length; i++)
                            {
                                extraLine += "\t" + data20Nm[i];
                                if (i < data20Nm.Length - 1)
                                {
                                    extraLine += "\t";
                                }
                            }
                        }

                        string logFile = Path.Combine(_parameterInfo.LogMeasurementsPath, "MeasureLog.txt");

                        // The header is written only when the file is new; later measurements are
                        // appended below the first header.
                        var writeHeader = true;
                        if (File.Exists(logFile))
                        {
                            writeHeader = false;
                        }
                        // Opens the file in append mode, so each finished measurement adds one or
                        // two lines.
                        var writer = new StreamWriter(logFile, true);
                        if (writeHeader)
                        {
                            writer.WriteLine(titleLine);
                        }
                        writer.WriteLine(dataLine);

                        if (logData.WavelengthInterval == 10)
                        {
                            writer.WriteLine(extraLine);
                        }
                        writer.Close();
                    }
                    catch (Exception ex)
                    {
                        // Failures while logging are only logged, so MeasurementFinished is still
                        // raised.
                        LogThis(new LogErrorEntry(_currentAction, "MeasurementFinished",
                            "LogError: unable to log the measurement: " + ex.Message));
                    }
                }

                // Raised after the log write, so subscribers see the file already updated.
                if (MeasurementFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "MeasurementFinished", "Success: " + success));

                    MeasurementFinished(this, CreateArgs(success));
                }
               

            }
            else
            {
                // Aborted measurements skip the log file entirely.
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Step handler for calibration; it keeps the CALIBRATE action for
        /// SpectroNextCalibrationStep.
        /// </summary>
        internal void OnCalibrationStepFinished(bool success)
        {
            if (!_abortNow)
            {
                if (CalibrationStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "CalibrationStepFinished", "Success: " + success));

                    CalibrationStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Final handler for calibration; it clears the flags before raising CalibrationFinished.
        /// </summary>
        internal void OnCalibrationFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (CalibrationFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "CalibrationFinished", "Success: " + success));

                    CalibrationFinished(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        #endregion

        #region Event Arguments

        /// <summary>
        /// Builds event arguments from the shared fields. LastErrorAvailable can be true only on
        /// failure, when _lastError has a description. InstructionsAvailable is true when an
        /// instruction exists with a non-empty description. For example, a failure after ClearState
        /// gives success false and error not available.
        /// </summary>
        internal SpectroEventArgs CreateArgs(bool success)
        {
            var eventArgs = new SpectroEventArgs();
            eventArgs.SetSuccess(success);
            if (!success)
            {
                // On failure this dereferences _lastError, so it relies on ClearState or
                // SetLastError having set that field earlier.
                eventArgs.SetLastErrorAvailable(!string.IsNullOrEmpty(_lastError.Description));
            }
            else
            {
                eventArgs.SetLastErrorAvailable(false);
            }

            // An InstructionInfo without an instruction, as created when the driver shows none,
            // reports no instructions.
            if (_instruction.Instruction != null)
            {
                eventArgs.SetInstructionsAvailable(_instruction.Instruction.Description != "");
            }
            else
            {
                eventArgs.SetInstructionsAvailable(false);
            }

            return eventArgs;
        }

        /// <summary>
        /// Turns a resource entry such as "12-Device ready" into an ID of 12 plus _baseMessageID
        /// and the description "Device ready". A missing manager, a missing entry, an entry without
        /// '-', or an empty description all fall back to _baseMessageID and a "Missing description"
        /// text.
        /// </summary>
        private MessageInfo GetMessage(string messageName)
        {
            string messageLine = null;

            if (_messageManager != null)
            {
                messageLine = _messageManager.GetString(messageName);

                if (!string.IsNullOrEmpty(messageLine))
                {
                    // The split count of 2 keeps any further '-' inside the description.
                    var messageDef = messageLine.Split(new[] { '-' }, 2);
                    if (messageDef.Length >= 2)
                    {
                        if (!string.IsNullOrEmpty(messageDef[1]))
                        {
                            // A prefix that is not a number makes Convert.ToInt32 throw, and
                            // nothing in this method catches it.
                            return new MessageInfo(Convert.ToInt32(messageDef[0]) + _baseMessageID, messageDef[1]);
                        }
                    }
                }
            }

            return new MessageInfo(_baseMessageID, "Missing description for message " + messageName);
        }

        /// <summary>
        /// Builds the error from the driver's last error, adding ". " and the driver's extra error
        /// data when both are present. For example, "Timeout" with data "port 3" becomes "Timeout.
        /// port 3".
        /// </summary>
        private MessageInfo GetSpectroMessage()
        {
            string error = _currentSpectro.LastError;
            if (!string.IsNullOrWhiteSpace(error) && !string.IsNullOrWhiteSpace(_currentSpectro.Parameters.LastErrorData))
            {
                error = error + ". " + _currentSpectro.Parameters.LastErrorData;
            }
            return new MessageInfo(_currentSpectro.LastErrorID, error);
        }

        private void SetLastError(MessageInfo error)
        {
            _lastError = error;
        }

        private void SetInstructionText(InstructionInfo instruction)
        {
            _instruction = instruction;
        }

        /// <summary>
        /// Disconnects any earlier session and pushes the current parameters before Init, so the
        /// driver always starts from the configured settings; the connection is supplied from
        /// outside.
        /// </summary>
        private InitResult InitializeSpectro(IDeviceLogger logger, IConnectionDevice injectedDevice)
        {
            _currentSpectro.Disconnect();

            _currentSpectro.Parameters = _parameterInfo;

            return _currentSpectro.Init(logger, _calculator, injectedDevice);
        }

        /// <summary>
        /// Same as the overload above, but the driver opens its own connection, and the logger is
        /// also stored in _logger.
        /// </summary>
        private InitResult InitializeSpectro(IDeviceLogger logger)
        {
            _logger = logger;
            _currentSpectro.Disconnect();

            _currentSpectro.Parameters = _parameterInfo;

            return _currentSpectro.Init(logger, _calculator);
        }


        /// <summary>
        /// Shorthand for a log entry at the always level under the current action.
        /// </summary>
        private void LogThis(string infoType, string info)
        {
            LogThis(new LogAlwaysEntry(_currentAction, infoType, info));
        }

        /// <summary>
        /// Writes nothing while no logger exists.
        /// </summary>
        private void LogThis(ILogEntry logEntry)
        {
            if (_logger != null)
            {
                _logger.Log(logEntry, LogSource);
            }
        }
        
        #endregion

        #region Messages

        /// <summary>
        /// Sets thecontent of all the application messages from resource file
        /// </summary>
        private void LoadMessages()
        {
            // The resources are looked up in the assembly that defines the runtime type.
            Assembly assembly = GetType().Assembly;

            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Strings", assembly);
        }
        #endregion

        #region Interface members

        /// <summary>
        /// Builds a new DriverLinkConfiguration on each read, so the list reflects the
        /// configuration at that moment.
        /// </summary>
        public static IList<string> SupportedDevices
        {
            get
            {
                return new DriverLinkConfiguration().GetSupportedDevices();
            }
        }

        /// <summary>
        /// Asks the driver link configuration which connection device classes the given spectro
        /// type supports.
        /// </summary>
        public static IList<Interop.ParameterEnumerations.ConnectionDeviceClasses> GetSupportedCommunicationDevicesForSpectroType(string spectroType)
        {
            return new DriverLinkConfiguration().GetSupportedCommunicationDevices(spectroType);
        }

        /// <summary>
        /// Without a driver, it reports a features object with all eight flags false instead of
        /// null.
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                return _currentSpectro == null ? new SpectroFeatures(false, false, false, false, false, false, false, false) : _currentSpectro.Features;
            }
        }

        /// <summary>
        /// The firmware, serial number and name getters return an empty string when no driver is
        /// loaded.
        /// </summary>
        public string SpectroFirmware
        {
            get
            {
                return _currentSpectro != null ? _currentSpectro.Firmware : string.Empty;
            }
        }

        public string SpectroSerialNumber
        {
            get
            {
                return _currentSpectro != null ? _currentSpectro.SerialNumber : string.Empty;
            }
        }

        public string SpectroName
        {
            get
            {
                return _currentSpectro != null ? _currentSpectro.Name : string.Empty;
            }
        }

        /// <summary>
        /// The instruction from the last stage result; ClearState replaces it with an empty one.
        /// </summary>
        public IInstructionInfo Instruction
        {
            get { return _instruction; }
        }

        /// <summary>
        /// The last error, set from the driver on failures and reset by ClearState.
        /// </summary>
        public IMessageInfo SpectroMessage
        {
            get { return _lastError; }
        }

        /// <summary>
        /// Returns the current measurement (empty ID), or null when no driver is loaded.
        /// </summary>
        public Interop.Spectros.ISpectroMeasurementData GetMeasurement()
        {
            if (_currentSpectro != null)
            {
                return _currentSpectro.Measurement(string.Empty);
            }
            return null;
        }

        /// <summary>
        /// Looks up a stored measurement by an ID from SpectroStoredMeasurementIDs; it returns null
        /// when no driver is loaded.
        /// </summary>
        public Interop.Spectros.ISpectroMeasurementData GetMeasurementById(string measurementId)
        {
            if (_currentSpectro != null)
            {
                return _currentSpectro.Measurement(measurementId);
            }
            return null;
        }

        /// <summary>
        /// The flag is set before the driver is told to abort, so the completion handler triggered
        /// by that abort already sees it. The flag stays set until a completion handler or
        /// ClearFlags runs.
        /// </summary>
        public void Abort()
        {
            _abortNow = true;
            _currentSpectro.Abort();
        }

        /// <summary>
        /// Unloads the driver. It is refused with SpectroBusy while another operation holds the
        /// busy flag.
        /// </summary>
        public void SpectroRelease()
        {
            // Only if not busy
            if (!_busy)
            {
                _busy = true;
                _currentAction = "RELEASE";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroRelease"));

                // Clears the last error and instruction so that the release events do not report
                // data from an earlier operation.
                ClearState();

                try
                {
                    OnStateChanged(GetMessage("SpectroUnloading"));

                    if (_currentSpectro != null)
                    {
                        _currentSpectro.Dispose();
                        // After this, the property getters return their defaults and SpectroSelect
                        // is needed before any other operation.
                        _currentSpectro = null;
                        OnStateChanged(GetMessage("SpectroUnloaded"));
                        LogThis(new LogInfoEntry(_currentAction, "UNLOADED",
                            string.Format("Spectro Driver for {0}", _parameterInfo.SpectroType)));
                    }
                    // Reported as a success even when no driver was loaded.
                    OnSpectroReleased(true);
                }
                catch 
                {
                    // This path also runs for exceptions thrown by the state and release handlers
                    // raised inside the try above.
                    OnStateChanged(GetMessage("SpectroUnloadFailed"));
                    
                    LogThis(new LogInfoEntry(_currentAction, "FAILED",
                        string.Format("Spectro Driver for {0} not unloaded", _parameterInfo.SpectroType)));
                    
                    OnSpectroReleased(false);
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroRelease"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        public void SpectroSelect(string logPath)
        {
            // Only if not busy
            if (!_busy)
            {
                // Each select replaces the logger. The log name combines spectro type and serial
                // number, and the level comes from the parameters.
                _logger = new DeviceLogger(logPath, _parameterInfo.SpectroType + "_" + _parameterInfo.SpectroSerialNumber) { Level = _parameterInfo.LogLevel };

                _busy = true;
                _currentAction = "CONNECT";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroSelect"));

                // If a driver is still loaded, it needs to be released first
                if (_currentSpectro != null)
                {
                    _currentSpectro.Dispose();
                    _currentSpectro = null;
                }

                // Clears the previous error and instruction before the new driver reports
                // anything.
                ClearState();

                try
                {
                    OnStateChanged(GetMessage("SpectroLoading"));
                    LogThis(new LogInfoEntry(_currentAction, "DRIVER", string.Format("Loading for {0}", _parameterInfo.SpectroType)));
                    _currentSpectro = new SpectroProvider().LoadSpectroDriver(_parameterInfo);

                    OnStateChanged(GetMessage("SpectroConnecting"));
                    LogThis(new LogInfoEntry(_currentAction, "DRIVER", string.Format("Initialize {0}", _parameterInfo.SpectroType)));
                    // Uses the injected connection device when one was set through InjectedDevice.
                    InitResult res = _injectedDevice == null ? InitializeSpectro(_logger) : InitializeSpectro(_logger, _injectedDevice);

                    // Records the driver's error text after Init whatever the result, so
                    // SpectroMessage explains a failed initialisation.
                    SetLastError(new MessageInfo(_currentSpectro.LastErrorID, (_currentSpectro.LastError)));

                    // Ok and RequiresCalibration both count as a successful select and differ only
                    // in the state message; every other result disposes the driver and reports
                    // failure.
                    switch (res)
                    {
                        case InitResult.Ok:
                            OnStateChanged(GetMessage("SpectroLoaded"));
                            OnSpectroSelected(true);
                            // OnSpectroSelected has already run ClearFlags, so this entry is
                            // logged under the action "NONE".
                            LogThis(new LogInfoEntry(_currentAction, "DRIVER", string.Format("{0} Initialized", _parameterInfo.SpectroType)));
                            break;

                        case InitResult.RequiresCalibration:
                            OnStateChanged(GetMessage("SpectroLoadedCal"));
                            OnSpectroSelected(true);
                            LogThis(new LogInfoEntry(_currentAction, "DRIVER", string.Format("{0} Initialized, Requires calibration", _parameterInfo.SpectroType)));
                            break;

                        default:
                            OnStateChanged(GetMessage("SpectroLoadFailed"));
                            LogThis(new LogErrorEntry(_currentAction, "DRIVER", string.Format("{0} Failed to initialize", _parameterInfo.SpectroType)));
                            _currentSpectro.Dispose();
                            // Setting the field to null makes the getters report defaults and lets
                            // a later SpectroSelect start clean.
                            _currentSpectro = null;
                            OnSpectroSelected(false);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    LogThis(new LogErrorEntry(_currentAction, "DRIVER", string.Format("Spectro {0} Failed to load: {1}", _parameterInfo.SpectroType, ex.Message)));
                    
                    // Logs each nested inner exception so that the root cause reaches the log
                    // file.
                    while(ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        LogThis(new LogErrorEntry(_currentAction, "DRIVER", string.Format("Spectro {0} Inner exception: {1}", _parameterInfo.SpectroType, ex.Message)));
                    }

                    // Replaces the driver's error with a generic message whose ID is 1; the
                    // details are only in the log.
                    SetLastError(new MessageInfo(1, "An exception occurred, see log files for details"));
                    OnStateChanged(GetMessage("SpectroLoadException"));
                    OnSpectroSelected(false);

                    if (_currentSpectro != null)
                    {
                        _currentSpectro.Dispose();
                    }
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroSelect"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }
        /// <summary>
        /// Starts a database clear on the driver. Exactly one of the four checks below matches a
        /// given result, and the last one covers every result not handled by the first three.
        /// </summary>
        public void SpectroStartDBClear()
        {
            if (!_busy)
            {
                _busy = true;
                _currentAction = "DBCLEAR";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroStartDBClear"));

                OnStateChanged(GetMessage("SpectroDBClear"));

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "First stage"));
                DBClearResult res = _currentSpectro.DBClear(DBClearStage.FirstStage);
                
                // SendingInstruction: DBClearNext stores the instruction and raises
                // DBClearStepFinished, leaving the device busy with DBCLEAR for
                // SpectroNextDBClearStep.
                if (res == DBClearResult.SendingInstruction)
                {
                    OnStateChanged(GetMessage("SpectroDBClear"));
                    DBClearNext();
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                }

                // NothingToClear finishes successfully without reading an instruction from the
                // driver.
                if (res == DBClearResult.NothingToClear)
                {
                    OnStateChanged(GetMessage("SpectroDBClear"));
                    OnDBClearFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                }

                // Success reads the driver's closing instruction, if any, before DBClearFinished,
                // so CreateArgs can report it.
                if (res == DBClearResult.Success)
                {
                    var instructionInfo = new InstructionInfo();
                    if (_currentSpectro.ShowInstruction)
                    {
                        instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID,_currentSpectro.Instruction));
                        instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                    }
                    
                    SetInstructionText(instructionInfo);
                    OnStateChanged(GetMessage("SpectroDBCleared"));
                    OnDBClearFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "succesfully"));
                }

                if (res != DBClearResult.SendingInstruction && res != DBClearResult.NothingToClear && res != DBClearResult.Success)
                {
                    OnStateChanged(GetMessage("SpectroDBClearFailed"));
                    // The driver's error is stored before the failure event, so CreateArgs can
                    // report that an error is available.
                    SetLastError(GetSpectroMessage());
                    OnDBClearFinished(false);
                    LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroRelease"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Runs the next DB clear stage when idle or during DBCLEAR. It does not set
        /// _currentAction, so when entered from idle it logs under the previous action name.
        /// </summary>
        public void SpectroNextDBClearStep()
        {
            if (!_busy || _currentAction == "DBCLEAR")
            {
                _busy = true;

                LogThis(new LogInfoEntry(_currentAction, "NEXT", "Stage"));

                // Unlike the first stage, NothingToClear is not handled separately here, so it
                // falls through to the failure branch.
                DBClearResult res = _currentSpectro.DBClear(DBClearStage.NextStage);
                if (res == DBClearResult.SendingInstruction)
                {
                    OnStateChanged(GetMessage("SpectroDBClear"));
                    DBClearNext();
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                }
                else if (res == DBClearResult.Success)
                {
                    var instructionInfo = new InstructionInfo();
                    if (_currentSpectro.ShowInstruction)
                    {
                        instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                        instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                    }
                    SetInstructionText(instructionInfo);
                    OnStateChanged(GetMessage("SpectroDBCleared"));
                    OnDBClearFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Succesfully"));
                }
                else
                {
                    OnStateChanged(GetMessage("SpectroDBClearFailed"));
                    SetLastError(GetSpectroMessage());
                    OnDBClearFinished(false);
                    LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroNextDBClearStep"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Copies the driver's instruction, picture and show-only flag into a new InstructionInfo,
        /// then raises the step event. Without a driver instruction, the stored instruction is
        /// empty.
        /// </summary>
        private void DBClearNext()
        {
            var instructionInfo = new InstructionInfo();
            if (_currentSpectro.ShowInstruction)
            {
                instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                instructionInfo.SetShowOnly(_currentSpectro.InstructionShowOnly);
            }
            SetInstructionText(instructionInfo);
            OnDBClearStepFinished(true);
        }
 
        /// <summary>
        /// Returns the IDs that the driver keeps, which can be passed to GetMeasurementById.
        /// </summary>
        public string[] SpectroStoredMeasurementIDs()
        {
            return _currentSpectro.MeasurementIdentifications();
        }

        /// <summary>
        /// Starts a reset on the driver; exceptions from the driver are caught and reported as a
        /// failed reset.
        /// </summary>
        public void SpectroStartReset()
        {
            if (!_busy)
            {
                _busy = true;
                _currentAction = "RESET";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroReset"));

                // Clears the previous error and instruction before the driver reports anything.
                ClearState();

                try
                {
                    OnStateChanged(GetMessage("SpectroResetting"));
                    ResetResult res = _currentSpectro.Reset(ResetStage.FirstStage);
                    LogThis(new LogInfoEntry(_currentAction, "RESULT", res.ToString()));

                    // SendingInstruction keeps the device busy with RESET and raises
                    // ResetStepFinished through ResetNext.
                    if (res == ResetResult.SendingInstruction)
                    {
                        OnStateChanged(GetMessage("ResetModeEntered"));
                        ResetNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                    }
                    else if (res == ResetResult.Ok)
                    {
                        OnStateChanged(GetMessage("SpectroReset"));
                        LogThis(new LogInfoEntry(_currentAction, "RESET", string.Format("Spectro {0} reset, requires calibration", _parameterInfo.SpectroType)));
                        OnResetFinished(true);
                    }
                    else if (res == ResetResult.RequiresCalibration)
                    {
                        OnStateChanged(GetMessage("SpectroResetCal"));
                        LogThis(new LogInfoEntry(_currentAction, "RESET", string.Format("Spectro {0} reset, requires calibration", _parameterInfo.SpectroType)));
                        OnResetFinished(true);
                    }
                    else
                    {
                        // Other results fail without copying the driver's error, so the failure
                        // args carry the empty error set by ClearState.
                        OnStateChanged(GetMessage("SpectroResetFailed"));
                        LogThis(new LogInfoEntry(_currentAction, "RESET", string.Format("Spectro {0} not reset", _parameterInfo.SpectroType)));
                        OnResetFinished(false);
                    }
                }
                catch (Exception ex)
                {
                    OnStateChanged(GetMessage("SpectroResetFailed"));
                    LogThis(new LogInfoEntry(_currentAction, "FAILED", ex.Message));
                    LogThis(new LogInfoEntry(_currentAction, "FAILED", string.Format("Spectro {0} not reset", _parameterInfo.SpectroType)));
                    OnResetFinished(false);
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroStartReset"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Runs the next reset stage when idle or during RESET; it keeps the current action name.
        /// </summary>
        public void SpectroNextResetStep()
        {
            if (!_busy || _currentAction == "RESET")
            {
                _busy = true;
                LogThis(new LogInfoEntry(_currentAction, "NEXT", "Stage"));

                // Ok and RequiresCalibration here also capture the closing instruction, which the
                // first stage does not.
                ResetResult res = _currentSpectro.Reset(ResetStage.NextStage);
                if (res == ResetResult.SendingInstruction)
                {
                    OnStateChanged(GetMessage("ResetNext"));
                    ResetNext();
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                }
                else if (res == ResetResult.Ok)
                {
                    var instructionInfo = new InstructionInfo();
                    if (_currentSpectro.ShowInstruction)
                    {
                        instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                        instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                    }
                    SetInstructionText(instructionInfo);
                    OnStateChanged(GetMessage("SpectroReset"));
                    OnResetFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Succesfully"));
                }
                else if (res == ResetResult.RequiresCalibration)
                {
                    var instructionInfo = new InstructionInfo();
                    if (_currentSpectro.ShowInstruction)
                    {
                        instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                        instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                    }
                    SetInstructionText(instructionInfo);
                    OnStateChanged(GetMessage("SpectroResetCal"));
                    OnResetFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Succesfully"));
                }
                else
                {
                    OnStateChanged(GetMessage("ResetFail"));
                    // The driver's error is stored before the failure event, so subscribers can
                    // read it through SpectroMessage.
                    SetLastError(GetSpectroMessage());
                    OnResetFinished(false);
                    LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroNextResetStep"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Same as DBClearNext, but it finishes by raising ResetStepFinished.
        /// </summary>
        private void ResetNext()
        {
            var instructionInfo = new InstructionInfo();
            if (_currentSpectro.ShowInstruction)
            {
                instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                instructionInfo.SetShowOnly(_currentSpectro.InstructionShowOnly);
            }
            SetInstructionText(instructionInfo);
            OnResetStepFinished(true);
        }

        /// <summary>
        /// Direct measurement starts the driver at NextStage instead of FirstStage.
        /// </summary>
        public void SpectroStartMeasurementDirect()
        {
            SpectroStartMeasurement(true);
        }

        public void SpectroStartMeasurement()
        {
            SpectroStartMeasurement(false);
        }
        
        /// <summary>
        /// Clears the error and instruction, then resets _busy before the check, so a measurement
        /// start always proceeds, even while another action holds the busy flag.
        /// </summary>
        private void SpectroStartMeasurement(bool directMeasurement)
        {
            ClearState();

            _busy = false;
            if (!_busy)
            {
                _busy = true;
                _currentAction = "MEASURE";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroStartMeasurement"));

                OnStateChanged(GetMessage("MeasModeEntering"));

                // Wet-measurement drivers get the current sapphire reference setting just before
                // measuring, so a change takes effect at the next start.
                if (_currentSpectro is IWetMeasurementSpectroDriver)
                {
                    (_currentSpectro as IWetMeasurementSpectroDriver).IsSapphireReferenceMeasurement = IsSapphireReferenceMeasurement;
                }

                MeasureResult res = _currentSpectro.Measure(directMeasurement ? MeasureStage.NextStage : MeasureStage.FirstStage);
                ProcessMeasurementResult(res);
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroStartMeasurement"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }
        
        /// <summary>
        /// Runs the next measurement stage, both for a step event and for polling after
        /// MeasPolling.
        /// </summary>
        public void SpectroNextMeasurementStep()
        {
            if (!_busy || _currentAction == "MEASURE")
            {
                NextMeasurementStep();
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroNextMeasurementStep"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Repeats the guard of SpectroNextMeasurementStep; every later stage calls the driver with
        /// SecondStage.
        /// </summary>
        private void NextMeasurementStep()
        {
            if (!_busy || _currentAction == "MEASURE")
            {
                _busy = true;

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroNextMeasurementStep"));

                MeasureResult res = _currentSpectro.Measure(MeasureStage.SecondStage);
                ProcessMeasurementResult(res);
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroNextMeasurementStep"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// The driver's instruction is captured before the dispatch, so every event and state
        /// change below sees the current instruction. Abort and SendingInstruction raise the step
        /// event (false or true) and keep the device busy with MEASURE. NotReady raises only the
        /// polling state and expects the caller to call SpectroNextMeasurementStep again. Ok and
        /// OkNeedsCalibration finish successfully; any other result stores the driver's error and
        /// finishes with failure.
        /// </summary>
        private void ProcessMeasurementResult(MeasureResult thisMeasureResult)
        {
            var instructionInfo = new InstructionInfo();
            if (_currentSpectro.ShowInstruction)
            {
                instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                instructionInfo.SetShowOnly(_currentSpectro.InstructionShowOnly);
            }
            SetInstructionText(instructionInfo);

            switch (thisMeasureResult)
            {
                case MeasureResult.Abort:
                    OnStateChanged(GetMessage("MeasAbort"));
                    OnMeasurementStepFinished(false);

                    // This entry is logged at the always level, unlike the info entries of the
                    // other operations.
                    LogThis("ENDED", "Aborted");

                    break;

                case MeasureResult.SendingInstruction:
                    OnMeasurementStepFinished(true);

                    LogThis("START", "StartNextStage");
                    break;

                case MeasureResult.NotReady:
                    OnStateChanged(GetMessage("MeasPolling"));

                    LogThis("POLLING", "ContinueCurrentStage");

                    break;

                case MeasureResult.Ok:
                case MeasureResult.OkNeedsCalibration:
                    // OkNeedsCalibration finishes as a success; callers can ask
                    // SpectroRequiresCalibration afterwards.
                    OnMeasurementFinished(true);

                    LogThis("FINISH", "Measurement finished: " + thisMeasureResult);

                    break;

                default:
                    OnStateChanged(GetMessage("MeasFail"));
                    // The error is set before OnMeasurementFinished, so the failure args and the
                    // measurement log run with the driver's message already stored.
                    SetLastError(GetSpectroMessage());
                    OnMeasurementFinished(false);

                    LogThis("FAIL", "Measurement failed: " + thisMeasureResult);

                    break;
            }
        }

        /// <summary>
        /// Reads the driver's LabOnly feature directly, so it needs a loaded driver.
        /// </summary>
        public bool OnlyLabMeasured()
        {
            return _currentSpectro.Features.LabOnly;
        }

        /// <summary>
        /// Returns false and raises SpectroBusy while any action holds the busy flag, so false does
        /// not always mean that no calibration is needed.
        /// </summary>
        public bool SpectroRequiresCalibration()
        {
            if (!_busy)
            {
                return _currentSpectro.RequiresCalibration();
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroRequiresCalibration"));

                OnStateChanged(GetMessage("SpectroBusy"));

                return false;
            }
        }

        /// <summary>
        /// Returns null when no driver is loaded.
        /// </summary>
        public Dictionary<string, string> GetCalibrationData()
        {
            return _currentSpectro?.CalibrationStatusData;
        }

        /// <summary>
        /// Starts calibration. It clears state and resets _busy the same way as measurement, so it
        /// always proceeds. At the end, _busy is cleared again while _currentAction stays
        /// CALIBRATE.
        /// </summary>
        public void SpectroStartCalibration()
        {
            ClearState();

            _busy = false;
            if (!_busy)
            {
                _busy = true;

                _currentAction = "CALIBRATE";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "SpectroStartCalibration"));

                OnStateChanged(GetMessage("CalModeEntering"));

                // Wet-measurement drivers get the sapphire setting before the first calibration
                // stage.
                if (_currentSpectro is IWetMeasurementSpectroDriver)
                {
                    (_currentSpectro as IWetMeasurementSpectroDriver).IsSapphireReferenceMeasurement = IsSapphireReferenceMeasurement;
                }

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "First stage"));
                CalibrateResult res = _currentSpectro.Calibrate(CalibrationStage.FirstStage);

                // SendingInstruction raises CalibrationStepFinished through CalibrateNext; the
                // caller continues with SpectroNextCalibrationStep.
                if (res == CalibrateResult.SendingInstruction)
                {
                    OnStateChanged(GetMessage("CalModeEntered"));
                    CalibrateNext();
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                }

                if (res == CalibrateResult.Ok)
                {
                    var instructionInfo = new InstructionInfo();
                    if (_currentSpectro.ShowInstruction)
                    {
                        instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                        instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                    }
                    SetInstructionText(instructionInfo);
                    OnStateChanged(GetMessage("CalSuccess"));
                    OnCalibrationFinished(true);
                    LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "succesfully"));
                }

                if (res != CalibrateResult.SendingInstruction && res != CalibrateResult.Ok)
                {
                    OnStateChanged(GetMessage("CalFail"));
                    SetLastError(GetSpectroMessage());
                    OnCalibrationFinished(false);
                    LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                }
                // Clears busy after any result. After a SendingInstruction result, other Start
                // methods are therefore not refused as busy, and SpectroNextCalibrationStep passes
                // its guard through !_busy.
                _busy = false;
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroStartCalibration"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Runs the next calibration stage when idle or during CALIBRATE. An Ok result from the
        /// driver is checked once more against RequiresCalibration before it counts as a success.
        /// </summary>
        public void SpectroNextCalibrationStep()
        {
            if (!_busy || _currentAction == "CALIBRATE")
            {
                _busy = true;

                LogThis(new LogInfoEntry(_currentAction, "NEXT", "Stage"));

                CalibrateResult res = _currentSpectro.Calibrate(CalibrationStage.NextStage);
                if (res == CalibrateResult.SendingInstruction)
                {
                    OnStateChanged(GetMessage("CalNext"));
                    CalibrateNext();
                    LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                }
                else if (res == CalibrateResult.Ok)
                {
                    // SpectroRequiresCalibration refuses while _busy is set, so the flag is
                    // dropped just for that call and restored on the next line.
                    _busy = false;//WORKAROUND: calling in next stage if not calibrated may abort the spectro

                    bool requiresCalibration = SpectroRequiresCalibration();

                    _busy = true;

                    // If the driver still needs calibration, the step fails without a new error,
                    // so the args use whatever _lastError holds.
                    if (!requiresCalibration)
                    {
                        var instructionInfo = new InstructionInfo();
                        if (_currentSpectro.ShowInstruction)
                        {
                            instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                            instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                        }
                        SetInstructionText(instructionInfo);
                        OnStateChanged(GetMessage("CalSuccess"));
                        OnCalibrationFinished(true);
                        LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Succesfully"));
                    }
                    else
                    {
                        OnStateChanged(GetMessage("CalFail"));
                        OnCalibrationFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed (aborted)"));
                    }
                }
                else
                {
                    OnStateChanged(GetMessage("CalFail"));
                    SetLastError(GetSpectroMessage());
                    OnCalibrationFinished(false);
                    LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                }
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "SpectroNextCalibration"));

                OnStateChanged(GetMessage("SpectroBusy"));
            }
        }

        /// <summary>
        /// Like DBClearNext and ResetNext, but when the driver shows no instruction it still marks
        /// the empty instruction as show-only.
        /// </summary>
        private void CalibrateNext()
        {
            var instructionInfo = new InstructionInfo();
            if (_currentSpectro.ShowInstruction)
            {
                instructionInfo.SetInstruction(new MessageInfo(_currentSpectro.InstructionID, _currentSpectro.Instruction));
                instructionInfo.SetPicture(new MessageInfo(_currentSpectro.InstructionPictureID, _currentSpectro.InstructionPicture));
                instructionInfo.SetShowOnly(_currentSpectro.InstructionShowOnly);
            }
            else
            {
                instructionInfo.SetShowOnly(true);
            }
            SetInstructionText(instructionInfo);
            OnCalibrationStepFinished(true);
        }

        /// <summary>
        /// Resets the shared error and instruction; after this, CreateArgs reports no error and no
        /// instruction.
        /// </summary>
        private void ClearState()
        {
            _lastError = new MessageInfo(_baseMessageID, "");
            _instruction = new InstructionInfo();
        }

        /// <summary>
        /// Compares the runtime class name of the loaded driver; it is false when no driver is
        /// loaded.
        /// </summary>
        public bool IsDf100
        {
            get
            {
                return _currentSpectro?.GetType().Name == "Df100Driver";
            }
        }

        /// <summary>
        /// Copied into wet-measurement drivers at the start of each measurement and calibration.
        /// </summary>
        public bool IsSapphireReferenceMeasurement { get; set; }
        #endregion
    }
}
