using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Timers;
using JaltaVan.Valviza.Devices.FilmApplicators;
using JaltaVan.Valviza.Devices.FilmApplicators.Helpers;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Processing;
using JaltaVan.Valviza.Devices.Logging;
using JaltaVan.Valviza.Devices.Processing;

namespace JaltaVan.Valviza.Devices
{
    /// <summary>
    /// The FilmApplicator device driver
    /// </summary>
    public class FilmApplicatorDevice : IFilmApplicatorDevice
    {
        /// <summary>
        /// This is the source name passed with every entry that LogThis writes.
        /// </summary>
        private const string LogSource = "FilmApplicatorDevice";

        /// <summary>
        /// This is null after a failed selection. Members that use it without a null check, such as
        /// the run and initialization steps, need a loaded driver.
        /// </summary>
        private IFilmApplicatorDriver _currentDevice;
        private ISpectroDevice _spectroDevice;
        private readonly IFilmApplicatorSettings _settings;
        private IConnectionDevice _injectedConnectionDevice;

        private string _currentAction = string.Empty;

        /// <summary>
        /// Abort sets this flag. The On... event helpers check it and turn the event that ends a
        /// command into Aborted. ClearFlags resets it.
        /// </summary>
        private bool _abortNow;
        /// <summary>
        /// This guard makes commands arriving during another command be ignored. The step methods
        /// are the exception: they are accepted while busy if _currentAction matches their
        /// procedure.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Logger instance
        /// </summary>
        private IDeviceLogger _logger;

        private ResourceManager _messageManager;
        /// <summary>
        /// This is added to every message number read from the resources. It is never assigned in
        /// this class, so it stays 0.
        /// </summary>
        private int _baseMessageId;

        /// <summary>
        /// Internal storage of the FilmApplicator last Error
        /// </summary>
        private IMessageInfo _lastError;

        /// <summary>
        /// Creates a new instance of the FilmApplicator driver
        /// </summary>
        /// <param name="settings">Settings object</param>
        /// <param name="spetroDevice">Injected spectro device</param>
        public FilmApplicatorDevice(IFilmApplicatorSettings settings, ISpectroDevice spetroDevice)
        {
            _settings = settings;

            // Messages are loaded first, so GetMessage can resolve texts from the first state
            // change on.
            LoadMessages();

            // create the FilmApplicator driver
            _currentDevice = new FilmApplicatorProvider().LoadDriver(settings);
            _spectroDevice = spetroDevice;
        }

        /// <summary>
        ///     Gets the currently supported FilmApplicator devices
        /// </summary>
        public static IList<FilmApplicatorDeviceTypes> SupportedDevices
        {
            // The list holds every enum value, UnSet included.
            get { return ((FilmApplicatorDeviceTypes[]) Enum.GetValues(typeof(FilmApplicatorDeviceTypes))).ToList(); }
        }

        /// <summary>
        /// Gets the supported connection devices
        /// </summary>
        public static IList<ConnectionDeviceClasses> SupportedConnectionDevices
        {
            // This list is static and independent of the loaded driver.
            // CurrentDeviceSupportedConnectionDevices gives the list for the loaded driver.
            get { return new List<ConnectionDeviceClasses> {ConnectionDeviceClasses.Manual}; }
        }

        /// <summary>
        /// Gets the connection devices supported by the currently connected FilmApplicator
        /// </summary>
        public IList<ConnectionDeviceClasses> CurrentDeviceSupportedConnectionDevices
        {
            get
            {
                var result = new List<ConnectionDeviceClasses>();

                // UnSet allows only Manual. Any other device type reports every
                // ConnectionDeviceClasses value.
                switch (_currentDevice.DeviceType)
                {
                    case FilmApplicatorDeviceTypes.UnSet:
                        result.Add(ConnectionDeviceClasses.Manual);
                        break;

                    default:
                        foreach (
                            ConnectionDeviceClasses connectionType in
                                Enum.GetValues(typeof(ConnectionDeviceClasses)))
                        {
                            result.Add(connectionType);
                        }
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Sets the connection device that is injected by the test executive
        /// </summary>
        public IConnectionDevice InjectedConnectionDevice
        {
            set { _injectedConnectionDevice = value; }
        }

        /// <summary>
        /// Gets the capabilities of the currently loaded FilmApplicator driver
        /// </summary>
        public IFilmApplicatorFeatures CurrentDeviceFeatures
        {
            // With no driver loaded, a new default FilmApplicatorFeatures is returned.
            get { return _currentDevice != null ? _currentDevice.Features : new FilmApplicatorFeatures(); }
        }

        /// <summary>
        /// Gets the firmware of the connected FilmApplicator
        /// </summary>
        public string CurrentDeviceFirmware
        {
            get { return _currentDevice != null ? _currentDevice.Firmware : string.Empty; }
        }

        /// <summary>
        /// Gets the name of the current FilmApplicator
        /// </summary>
        public string CurrentDeviceName
        {
            // This returns null, not empty, when no driver is loaded, unlike the other
            // CurrentDevice properties.
            get { return _currentDevice?.DeviceType.ToString(); }
        }

        /// <summary>
        /// Gets the serial number of the FilmApplicator
        /// </summary>
        public string CurrentDeviceSerialNumber
        {
            get { return _currentDevice != null ? _currentDevice.SerialNumber : string.Empty; }
        }

        /// <summary>
        /// Gets the instruction from the most recent device driver action/event
        /// </summary>
        public IInstructionInfo Instruction { get; private set; }

        /// <summary>
        /// Launch process for selecting a new FilmApplicator under driver control
        /// Fires event: <see cref="E:DeviceSelected" />
        /// </summary>
        /// <param name="logPath">Path to the log file(s)</param>
        public void DeviceSelect(string logPath)
        {
            // ignore command if already busy; result will be returned via the aborted process
            if (_busy)
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "DeviceSelect"));
                OnStateChanged(GetMessage("DeviceBusy"));
                return;
            }
            // The flag is set before the logger is replaced, so a second DeviceSelect during
            // loading is turned away.
            _busy = true;

            // setup a new logger
            _logger = new DeviceLogger(logPath, $"{_settings.DeviceType}");
            // Each selection gets its own logger, named after the configured device type and set
            // to the configured level. It replaces the logger of earlier commands.
            _logger.Level = _settings.LogLevel;

            _currentAction = "CONNECT";

            LogThis(new LogInfoEntry(_currentAction, "STARTED", "DeviceSelect"));

            // clear any existing FilmApplicator 
            if (_currentDevice != null)
            {
                // DeviceRelease does nothing while _busy is set, so the flag is dropped around the
                // call. The release event runs ClearFlags, which sets the action to NONE, so both
                // _busy and CONNECT are restored afterwards.
                _busy = false;
                DeviceRelease();
                _busy = true;
                _currentAction = "CONNECT";
                // The driver is disposed only after the release, so Disconnect runs on a live
                // driver.
                _currentDevice.Dispose();

                _currentDevice = null;
            }

            // This drops the previous instruction, so the event args of this selection do not
            // report an old one.
            ClearState();

            try
            {
                OnStateChanged(GetMessage("DeviceLoading"));

                // load the new driver
                LogThis(new LogInfoEntry(_currentAction, "DRIVER",
                    $"Loading for {_settings.DeviceType.ToString()}"));

                // A new driver is built from the current settings for each selection. The earlier
                // instance was disposed above.
                _currentDevice = new FilmApplicatorProvider().LoadDriver(_settings);

                OnStateChanged(GetMessage("DeviceConnecting"));

                // initialize the driver with default settings
                LogThis(new LogInfoEntry(_currentAction, "DRIVER",
                    $"Initialize {_settings.DeviceType.ToString()}"));

                // The injected connection device is passed on when one was set, otherwise null.
                InitResult result = InitializeDevice(_logger, _injectedConnectionDevice);
                // The driver's last error is stored for every outcome. CreateArgs uses it to set
                // LastErrorAvailable on a failed selection.
                SetLastError(new MessageInfo(_currentDevice.LastErrorID, _currentDevice.LastError));

                switch (result)
                {
                    case InitResult.Success:
                        OnStateChanged(GetMessage("DeviceLoaded"));
                        OnDeviceSelected(true);
                        LogThis(new LogInfoEntry(_currentAction, "DRIVER",
                            $"{_settings.DeviceType.ToString()} Connected"));
                        break;
                    // The driver stays loaded and DeviceSelected reports success. Only the state
                    // message tells that hardware initialization is needed.
                    case InitResult.HardwareInitializationRequired:
                        OnStateChanged(GetMessage("DeviceLoadedRequiresHardwareInitialization"));
                        OnDeviceSelected(true);
                        LogThis(new LogInfoEntry(_currentAction, "DRIVER",
                            $"{_settings.DeviceType.ToString()} Connected, Requires hardware initialization"));
                        break;
                    // This reports failure but keeps the driver loaded, unlike the default branch.
                    case InitResult.WrongMode:
                        OnStateChanged(GetMessage("WrongMode"));
                        OnDeviceSelected(false);
                        LogThis(new LogInfoEntry(_currentAction, "DRIVER",
                            $"{_settings.DeviceType.ToString()} Failed to connect, Device not in 'External Control' mode"));
                        break;
                    default:
                        OnStateChanged(GetMessage("DeviceLoadFailed"));

                        LogThis(new LogErrorEntry(_currentAction, "DRIVER",
                            $"{_settings.DeviceType.ToString()} Failed to connect"));

                        // unload the driver
                        _currentDevice.Dispose();
                        // Only this branch unloads the driver. Afterwards the null-checked members
                        // return their empty results.
                        _currentDevice = null;
                        OnDeviceSelected(false);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogThis(new LogErrorEntry(_currentAction, "DRIVER",
                    $"Device driver for {_settings.DeviceType.ToString()} Failed to load: {ex.Message}"));

                // The whole inner chain is logged, one entry per level, so a wrapped cause is not
                // lost.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    LogThis(new LogErrorEntry(_currentAction, "DRIVER",
                        $"Device driver for {_settings.DeviceType.ToString()} Inner exception: {ex.Message}"));
                }

                // The error has a fixed ID 1 and a generic text. The details are only in the log.
                SetLastError(new MessageInfo(1, "An exception occurred, see log files for details"));
                OnStateChanged(GetMessage("ExceptionDuringLoad"));
                OnDeviceSelected(false);

                _currentDevice?.Dispose();
            }
            // This is reached after success, failure and exception alike, so the busy guard is
            // always released.
            _busy = false;
        }

        /// <summary>
        /// Abort the running action from the FilmApplicator
        /// </summary>
        public void Abort()
        {
            // The flag is set first, so the event that ends the interrupted command becomes
            // Aborted. If no command is running, the flag stays set, and the next finishing event
            // is turned into Aborted.
            _abortNow = true;
            _currentDevice?.Abort();
        }

        /// <summary>
        /// Launch release of the currently selected FilmApplicator
        /// Fires event: <see cref="E:DeviceReleased" />
        /// </summary>
        public void DeviceRelease()
        {
            // The request is ignored while another command runs, and no event is raised then.
            if (!_busy)
            {
                _busy = true;
                // The release succeeds and raises DeviceReleased even without a loaded driver.
                _currentDevice?.Disconnect();

                OnStateChanged(GetMessage("DeviceReleased"));
                OnDeviceReleased(true);

                _busy = false;
            }
        }

        /// <summary>
        /// Launch the next step in the device run procedure
        /// Fires event on success: <see cref="E:RunFinished" />
        /// Fires event on failure: <see cref="E:RunStepFinished" />
        /// </summary>
        public void DeviceNextRunStep()
        {
            // While busy, a step is accepted only during a run. This lets a RunStepFinished
            // handler ask for the next step while the run is still marked busy.
            if (!_busy || _currentAction == "RUN")
            {
                _busy = true;
                LogThis(new LogInfoEntry(_currentAction, "NEXT", "Stage"));
                var result = _currentDevice.Run(RunStage.Next);

                switch (result)
                {
                    case RunResult.NextStepRequired:
                        OnStateChanged(GetMessage("RunNext"));
                        RunNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                        break;
                    // A measure step starts the spectro measurement and then reports the next step
                    // at once. DeviceStartRun reports only the measurement.
                    case RunResult.MeasureStepRequired:
                        OnStateChanged(GetMessage("RunMeasurement"));
                        RunMeasurement();
                        OnStateChanged(GetMessage("RunNext"));
                        RunNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                        break;
                    case RunResult.Success:
                        var instructionInfo = CreateInstructionFromDevice();
                        SetInstructionText(instructionInfo);
                        OnStateChanged(GetMessage("RunSuccess"));
                        OnRunFinished(true);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Successfully."));
                        break;
                    case RunResult.NotOperational:
                        OnStateChanged(GetMessage("RunFail"));
                        SetLastError(GetDeviceMessage());
                        OnRunFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                        break;
                    default:
                        OnStateChanged(GetMessage("RunFail"));
                        SetLastError(GetDeviceMessage());
                        OnRunFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                        break;
                }

                // Step outcomes do not run ClearFlags, so this line frees the device after a step.
                // _currentAction stays RUN for the next step.
                _busy = false;
            }
        }

        /// <summary>
        /// Check if the device requires initialization
        /// </summary>
        public bool DeviceRequiresInitialization()
        {
            // This asks the driver directly and needs a loaded driver.
            return _currentDevice.RequiresInitialization();
        }

        /// <summary>
        /// Launch the hardware initialization of the FilmApplicator
        /// Fires event on failure on success: <see cref="E:InitializeFinished" />
        /// Fires event on success: <see cref="E:InitializeStepFinished" />
        /// </summary>
        public void DeviceStartHardwareInitialization()
        {
            // The instruction is cleared even when the request is then refused as busy.
            ClearState();
            if (!_busy)
            {
                _busy = true;
                _currentAction = "HARDWAREINITIALIZATION";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "DeviceStartHardwareInitialization"));
                OnStateChanged(GetMessage("HwiModeEntering"));

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "First stage"));

                var result = _currentDevice.Initialize(InitStage.StartHwInit);

                switch (result)
                {
                    // This outcome is logged as ignored but still finishes with success, showing
                    // the driver's instruction when it has one.
                    case HardwareInitializeResult.NotIntialized:
                        var instructionInfo = new InstructionInfo();
                        if (_currentDevice.ShowInstruction)
                        {
                            instructionInfo.SetInstruction(new MessageInfo(_currentDevice.InstructionID,
                                _currentDevice.Instruction));
                            instructionInfo.SetPicture(new MessageInfo(_currentDevice.InstructionPictureID,
                                _currentDevice.InstructionPicture));
                        }

                        SetInstructionText(instructionInfo);
                        OnStateChanged(GetMessage("HwiIgnored"));
                        OnHardwareInitializationFinished(true);
                        LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Ignored"));
                        break;

                    // More steps follow. The step event is raised, and _busy is reset below with
                    // the action still HARDWAREINITIALIZATION.
                    case HardwareInitializeResult.NextStepRequired:
                        OnStateChanged(GetMessage("HwiModeEntered"));
                        HardwareInitializationNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                        break;

                    case HardwareInitializeResult.Success:
                        var instructionInfo3 = new InstructionInfo();
                        if (_currentDevice.ShowInstruction)
                        {
                            instructionInfo3.SetInstruction(new MessageInfo(_currentDevice.InstructionID,
                                _currentDevice.Instruction));
                            instructionInfo3.SetPicture(new MessageInfo(_currentDevice.InstructionPictureID,
                                _currentDevice.InstructionPicture));
                        }

                        // show the last instruction if devirce required initialization
                        SetInstructionText(instructionInfo3);
                        OnStateChanged(GetMessage("CalSuccess"));
                        OnHardwareInitializationFinished(true);
                        LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "succesfully"));
                        break;

                    default:
                        OnStateChanged(GetMessage("HwiFail"));
                        SetLastError(GetDeviceMessage());
                        OnHardwareInitializationFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                        break;
                }

                _busy = false;
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "DeviceStartHardwareInitialization"));
                OnStateChanged(GetMessage("DeviceBusy"));
            }
        }

        /// <summary>
        /// Launch the next step of the hardware initialization process
        /// Fires event on failure on success: <see cref="E:InitializeFinished" />
        /// Fires event on success: <see cref="E:InitializeStepFinished" />
        /// </summary>
        public void DeviceNextHardwareInitializationStep()
        {
            // While busy, a step is accepted only during hardware initialization. Step outcomes
            // here leave _busy set, and only a finishing event clears it through ClearFlags.
            if (!_busy || _currentAction == "HARDWAREINITIALIZATION")
            {
                _busy = true;
                LogThis(new LogInfoEntry(_currentAction, "NEXT", "Stage"));

                var result = _currentDevice.Initialize(InitStage.HwiStage);

                switch (result)
                {
                    case HardwareInitializeResult.NextStepRequired:
                        OnStateChanged(GetMessage("HwiNext"));
                        HardwareInitializationNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "Next stage"));
                        break;

                    case HardwareInitializeResult.Success:
                        // A driver that still requires initialization after a successful step is
                        // reported as a failed finish, without updating the last error.
                        if (!DeviceRequiresInitialization())
                        {
                            var instructionInfo = CreateInstructionFromDevice();
                            SetInstructionText(instructionInfo);
                            OnStateChanged(GetMessage("HwiSuccess"));
                            OnHardwareInitializationFinished(true);
                            LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Successfully."));
                        }
                        else
                        {
                            OnStateChanged(GetMessage("HwiFail"));
                            OnHardwareInitializationFinished(false);
                            LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed."));
                        }

                        break;

                    // Ignored at a later step also finishes with success, carrying the driver's
                    // instruction.
                    case HardwareInitializeResult.NotIntialized:
                        var instructionInfo2 = CreateInstructionFromDevice();
                        SetInstructionText(instructionInfo2);
                        OnStateChanged(GetMessage("HwiIgnored"));
                        OnHardwareInitializationFinished(true);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Ignored."));
                        break;

                    default:
                        OnStateChanged(GetMessage("HwiFail"));
                        SetLastError(GetDeviceMessage());
                        OnHardwareInitializationFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                        break;
                }
            }
        }

        /// <summary>
        /// Launch the first step of the device run-procedure
        /// Fires event on failure on success: <see cref="E:RunFinished" />
        /// Fires event on success: <see cref="E:RunStepFinished" />
        /// </summary>
        public void DeviceStartRun()
        {
            ClearState();
            if (!_busy)
            {
                _busy = true;
                _currentAction = "RUN";

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "DeviceStartRun"));
                OnStateChanged(GetMessage("RunModeEntering"));

                LogThis(new LogInfoEntry(_currentAction, "STARTED", "First stage"));
                // A run starts with RunStage.Init, and DeviceNextRunStep continues with
                // RunStage.Next.
                var result = _currentDevice.Run(RunStage.Init);

                switch (result)
                {
                    // A device that is not operational ends the run as failed, but its instruction
                    // is still shown. _lastError is not updated on this path.
                    case RunResult.NotOperational:
                        var instructionInfo = new InstructionInfo();
                        if (_currentDevice.ShowInstruction)
                        {
                            instructionInfo.SetInstruction(new MessageInfo(_currentDevice.InstructionID,
                                _currentDevice.Instruction));
                            instructionInfo.SetPicture(new MessageInfo(_currentDevice.InstructionPictureID,
                                _currentDevice.InstructionPicture));
                        }

                        SetInstructionText(instructionInfo);
                        OnStateChanged(GetMessage("RunNotOperational"));
                        OnRunFinished(false);

                        LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "Ignored"));
                        break;

                    case RunResult.NextStepRequired:
                        OnStateChanged(GetMessage("RunModeEntered"));
                        RunNext();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                        break;

                    // This only starts the spectro measurement. No RunStepFinished event is raised
                    // here.
                    case RunResult.MeasureStepRequired:
                        OnStateChanged(GetMessage("MeasureModeEntered"));
                        RunMeasurement();
                        LogThis(new LogInfoEntry(_currentAction, "ENDED", "First stage"));
                        break;

                    case RunResult.Success:
                        var instructionInfo1 = new InstructionInfo();
                        if (_currentDevice.ShowInstruction)
                        {
                            instructionInfo1.SetInstruction(new MessageInfo(_currentDevice.InstructionID,
                                _currentDevice.Instruction));
                            instructionInfo1.SetPicture(new MessageInfo(_currentDevice.InstructionPictureID,
                                _currentDevice.InstructionPicture));
                        }

                        SetInstructionText(instructionInfo1);
                        OnStateChanged(GetMessage("RunSuccess"));
                        OnRunFinished(true);
                        LogThis(new LogInfoEntry(_currentAction, "COMPLETED", "succesfully"));
                        break;

                    default:
                        OnStateChanged(GetMessage("RunFail"));
                        SetLastError(GetDeviceMessage());
                        OnRunFinished(false);
                        LogThis(new LogErrorEntry(_currentAction, "COMPLETED", "Failed"));
                        break;
                }
                // _currentAction stays RUN after a step outcome, so DeviceNextRunStep may continue
                // while the run is marked busy.
                _busy = false;
            }
            else
            {
                LogThis(new LogInfoEntry(_currentAction, "IGNORED", "DeviceStartHardwareInitialization"));
                OnStateChanged(GetMessage("DeviceBusy"));
            }
        }

        /// <summary>
        /// Retrieve the current status of the device
        /// </summary>
        public IFilmApplicatorStatus GetDeviceStatus()
        {
            // This is null when no driver is loaded.
            return _currentDevice?.GetCurrentStatus();
        }

        /// <summary>
        /// Jog the device to a new device position
        /// </summary>
        /// <param name="newPosition">The new position in mm</param>
        /// <param name="manually">Optional indicator that the jog is performed manually</param>
        /// <returns>Set position command result</returns>
        public IFilmApplicatorCommandResult DeviceSetPosition(int newPosition, bool manually = false)
        {
            // Direct commands are refused while a procedure runs or no driver is loaded. Null then
            // means the command was not sent.
            if ((_currentDevice != null) && !_busy)
            {
                return _currentDevice.JogToPosition(newPosition, manually);
            }

            return null;
        }

        /// <summary>
        /// Sets the state of the clamp
        /// </summary>
        /// <param name="newState">The new state of the clamp</param>
        /// <returns>Set clamp state command result</returns>
        public IFilmApplicatorCommandResult DeviceSetClamp(ClampStates newState)
        {
            if ((_currentDevice != null) && !_busy)
            {
                return _currentDevice.SetClampState(newState);
            }

            return null;
        }

        /// <summary>
        /// Sets the state of the vacuum pump
        /// </summary>
        /// <param name="newState">The new state of the vacuum pump</param>
        /// <returns>Set vacuum pump state command result</returns>
        public IFilmApplicatorCommandResult DeviceSetVacuumPump(OperationalStates newState)
        {
            if ((_currentDevice != null) && !_busy)
            {
                return _currentDevice.SetVacuumPumpState(newState);
            }

            return null;
        }

        /// <summary>
        /// Sets the state of the vacuum valve
        /// </summary>
        /// <param name="newState">The new state of the vacuum valve</param>
        /// <returns>Set vacuum valve state command result</returns>
        public IFilmApplicatorCommandResult DeviceSetVacuumValve(OperationalStates newState)
        {
            if ((_currentDevice != null) && !_busy)
            {
                return _currentDevice.SetVacuumValveState(newState);
            }

            return null;
        }

        /// <summary>
        /// Sets the temperature of the heated bed
        /// </summary>
        /// <param name="newTemperature">The new temperature for the heated bed in degrees centigrade</param>
        /// <returns>Set heated bed temperature command result</returns>
        public IFilmApplicatorCommandResult DeviceSeHeatedBedTemperature(double newTemperature)
        {
            if ((_currentDevice != null) && !_busy)
            {
                return _currentDevice.SetHeatedBedTemperature(newTemperature);
            }

            return null;
        }

        /// <summary>
        /// Gets the operational state of the device
        /// </summary>
        /// <param name="full">indicates if details are needed ({true} or summary {false})</param>
        public DeviceOperationalStates DeviceOperationalState(bool full)
        {
            // With no driver loaded, the device reports Operational.
            return _currentDevice != null
                ? _currentDevice.OperationalState(full)
                : DeviceOperationalStates.Operational;
        }

        #region Private methods

        private IMessageInfo GetDeviceMessage()
        {
            return new MessageInfo(_currentDevice.LastErrorID, _currentDevice.LastError);
        }

        private InstructionInfo CreateInstructionFromDevice()
        {
            var instructionInfo = new InstructionInfo();
            if (_currentDevice.ShowInstruction)
            {
                instructionInfo.SetInstruction(new MessageInfo(_currentDevice.InstructionID,
                    _currentDevice.Instruction));
                instructionInfo.SetPicture(new MessageInfo(_currentDevice.InstructionPictureID,
                    _currentDevice.InstructionPicture));
            }

            return instructionInfo;
        }

        /// <summary>
        /// Helper method store instruction in result dll
        /// </summary>
        private void HardwareInitializationNext()
        {
            var instructionInfo = CreateInstructionFromDevice();
            // With no instruction to show, the step is marked show-only. Otherwise the driver
            // decides.
            if (_currentDevice.ShowInstruction)
            {
                instructionInfo.SetShowOnly(_currentDevice.InstructionShowOnly);
            }
            else
            {
                instructionInfo.SetShowOnly(true);
            }
            SetInstructionText(instructionInfo);
            OnHardwareInitializationStepFinished(true);
        }

        /// <summary>
        /// Sets the instruction and instruction picture
        /// </summary>
        private void SetInstructionText(InstructionInfo instruction)
        {
            Instruction = instruction;
        }

        /// <summary>
        /// Helper method to initialize the device
        /// </summary>
        private InitResult InitializeDevice(IDeviceLogger logger, IConnectionDevice injectedDevice = null)
        {
            // The connection is closed and the settings are set before Init, so every Init starts
            // from a closed connection with the current settings.
            _logger = logger;
            _currentDevice.Disconnect();
            _currentDevice.Settings = _settings;
            return _currentDevice.Init(logger, injectedDevice);
        }

        /// <summary>
        /// Helper method store instruction in result dll
        /// </summary>
        private void RunNext()
        {
            var instructionInfo = CreateInstructionFromDevice();
            if (_currentDevice.ShowInstruction)
            {
                instructionInfo.SetShowOnly(_currentDevice.InstructionShowOnly);
            }
            else
            {
                instructionInfo.SetShowOnly(true);
            }
            SetInstructionText(instructionInfo);
            OnRunStepFinished(true);
        }

        /// <summary>
        /// Helper method for starting a spectro measurement
        /// </summary>
        private void RunMeasurement()
        {
            // This is skipped when no spectro device was injected.
            _spectroDevice?.SpectroStartMeasurementDirect();
        }

        /// <summary>
        /// Helper method for track external use of driver log method
        /// </summary>
        /// <param name="logEntry">Entry to log</param>
        private void LogThis(ILogEntry logEntry)
        {
            // Nothing is logged until DeviceSelect creates a logger.
            _logger?.Log(logEntry, LogSource);
        }

        /// <summary>
        /// Helper method to clear the state
        /// </summary>
        private void ClearState()
        {
            Instruction = new InstructionInfo();
        }


        #endregion

        #region Events and Eventhandling

        /// <summary>
        /// Occurs when the device is aborted
        /// </summary>
        public event AbortedEventHandler Aborted;

        /// <summary>
        /// Occurs when the device is completely initialized
        /// </summary>
        public event HardwareIntitializationFinishedEventHandler InitializeFinished;

        /// <summary>
        /// Occurs when a step of the device hardware initialization is finished
        /// </summary>
        public event HardwareIntitializationStepFinishedEventHandler InitializeStepFinished;

        /// <summary>
        /// Occurs when the device run process is finished
        /// </summary>
        public event DeviceRunFinishedEventHandler RunFinished;

        /// <summary>
        /// Occurs when a step of the device run process is finished
        /// </summary>
        public event DeviceRunStepFinishedEventHandler RunStepFinished;

        /// <summary>
        /// Occurs when the device driver has clean up and released the device
        /// </summary>
        public event DeviceReleasedEventHandler DeviceReleased;

        /// <summary>
        /// Occurs when a new device is selected and loaded
        /// </summary>
        public event DeviceSelectedEventHandler DeviceSelected;

        /// <summary>
        /// Occurs when the device state changes
        /// </summary>
        public event StateChangedEventHandler StateChanged;

        /// <summary>
        /// Handles the <see cref="E:Aborted" /> event
        /// </summary>
        private void OnAborted()
        {
            // The flags are cleared before subscribers run, so a handler may start a new command
            // at once.
            ClearFlags();

            if (Aborted != null)
            {
                var args = new FilmApplicatorEventArgs();
                args.SetSuccess(true);
                args.SetInstructionsAvailable(false);
                args.SetLastErrorAvailable(false);

                // fire the event for any subscribers
                LogThis(new LogVerboseEntry(_currentAction, "AbortFinished", string.Empty));
                Aborted(this, args);
            }
            else
            {
                LogThis(new LogVerboseEntry(_currentAction, "Subscribers", "None"));
            }

            // The Aborted state change is raised whether or not anyone subscribed to Aborted.
            OnStateChanged(GetMessage("Aborted"));
        }

        /// <summary>
        /// Handles the <see cref="E:StateChanged" /> event
        /// </summary>
        /// <param name="currentState">the current instrument state</param>
        private void OnStateChanged(MessageInfo currentState)
        {
            // The state change is logged only when there is a subscriber.
            if (StateChanged != null)
            {
                var args = new StateChangedEventArgs();
                args.SetCurrentState(currentState.ID, currentState.Description);

                // fire the event for any subscribers
                StateChanged(this, args);
                LogThis(new LogVerboseEntry(_currentAction, "StateChanged",
                    currentState.ID + " - " + currentState.Description));
            }
        }

        /// <summary>
        /// Handles the <see cref="E:DeviceSelected" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnDeviceSelected(bool success)
        {
            // An abort request replaces DeviceSelected with Aborted. Either way, the flags are
            // cleared and the command ends.
            if (!_abortNow)
            {
                ClearFlags();

                if (DeviceSelected != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "FilmApplicatorSelected", "Success: " + success));
                    DeviceSelected(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:DeviceReleased" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnDeviceReleased(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (DeviceReleased != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "FilmApplicatorSelected", "Success: " + success));
                    DeviceReleased(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:InitializeStepFinished" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnHardwareInitializationStepFinished(bool success)
        {
            // Step events keep the flags, so the procedure stays busy. An abort still ends it
            // through OnAborted, which clears them.
            if (!_abortNow)
            {
                if (InitializeStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "InitializeStepFinished", "Success: " + success));
                    InitializeStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:RunStepFinished" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnRunStepFinished(bool success)
        {
            if (!_abortNow)
            {
                if (RunStepFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "RunStepFinished", "Success: " + success));
                    RunStepFinished(this, CreateArgs(success));
                }
            }
            else
            {
                OnAborted();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:InitializeFinished" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnHardwareInitializationFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (InitializeFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "InitializeFinished", "Success: " + success));
                    InitializeFinished(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:RunFinished" /> event
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void OnRunFinished(bool success)
        {
            if (!_abortNow)
            {
                ClearFlags();

                if (RunFinished != null)
                {
                    LogThis(new LogVerboseEntry(_currentAction, "RunFinished", "Success: " + success));
                    RunFinished(this, CreateArgs(success));
                }
            }
            else
            {
                ClearFlags();
                OnAborted();
            }
        }

        private FilmApplicatorEventArgs CreateArgs(bool success)
        {
            var args = new FilmApplicatorEventArgs();
            args.SetSuccess(success);
            if (!success)
            {
                // On failure, an error is flagged only if _lastError has a non-empty description.
                // A success never flags one.
                args.SetLastErrorAvailable(!string.IsNullOrEmpty(_lastError?.Description));
            }
            else
            {
                args.SetLastErrorAvailable(false);
            }
            // A null instruction counts as none, and so does an empty description. A null
            // description counts as available.
            if (Instruction.Instruction != null)
            {
                args.SetInstructionsAvailable(Instruction.Instruction.Description != "");
            }
            else
            {
                args.SetInstructionsAvailable(false);
            }
            return args;
        }

        #endregion

        #region Messages processing

        /// <summary>
        /// Get the message info based on the configured messages.
        /// NOTE; the base message key for a message indicates the start of the unique id range (e..g. MessageX is assigned base value 1000)
        /// </summary>
        /// <param name="messageName">The name (key) of the message to return (e.g. 'SpectroBusy')</param>
        /// <returns>The message details</returns>
        private MessageInfo GetMessage(string messageName)
        {
            // The resource text has the form "<number>-<text>". For example, "12-Loading - please
            // wait" gives ID 12 + _baseMessageId and the text "Loading - please wait". A missing
            // resource, a missing dash or empty text gives the fallback below with ID
            // _baseMessageId. A non-numeric number part throws FormatException.
            const char separatorMessageText = '-';
            string message = null;

            if (_messageManager != null)
            {
                // look-up message based on configured message ID
                message = _messageManager.GetString(messageName);

                if (!string.IsNullOrEmpty(message))
                {
                    // ..show the message to the user and verbose log
                    string[] messagePieces = message.Split(new[] {separatorMessageText}, 2);

                    // The split is at the first '-' only, so the text itself may contain dashes.
                    if ((messagePieces.Length >= 2) && (!string.IsNullOrEmpty(messagePieces[1])))
                    {
                        return new MessageInfo(Convert.ToInt32(messagePieces[0]) + _baseMessageId, messagePieces[1]);
                    }
                }
            }

            // ..default - blank description if message not valid or not found
            return new MessageInfo(_baseMessageId, "Missing description for message " + messageName);
        }

        /// <summary>
        /// Method to Load messages as per configuration
        /// </summary>
        private void LoadMessages()
        {
            Assembly thisAssembly = GetType().Assembly;
            // This is the base name of the embedded message resources. GetString looks texts up
            // under the current UI culture.
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.FilmApplicatorStrings", thisAssembly);
        }

        /// <summary>
        /// Store the last error info
        /// </summary>
        private void SetLastError(IMessageInfo error)
        {
            _lastError = error;
        }

        #endregion

        #region Private data

        /// <summary>
        /// Clear triggers issued by the driver
        /// </summary>
        private void ClearFlags()
        {
            // All three are reset, so a finished or aborted command frees the device. NONE also
            // stops both step methods from passing their busy check.
            _abortNow = false;
            _busy = false;
            _currentAction = "NONE";
        }

        #endregion
    }
}
