/*
 * Simulates an automatic film applicator in memory, with no hardware I/O: commands only update a
 * few fields and return results whose Command text describes the action. Callers connect, then run
 * a two-step initialization (Initialize with InitStage.One, then InitStage.Two). After that they
 * drive a coating run by calling Run with RunStage.One once and RunStage.Two repeatedly, each call
 * advancing one step. Position, bed temperature and the static initialization flag form the shared
 * state, and GetCurrentStatus turns them into per-conversation status lines that are also copied
 * into the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using JaltaVan.Valviza.Devices.FilmApplicators.Helpers;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers;
using static JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Enumerations;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Results;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;
using JaltaVan.Valviza.Devices.Logging;

namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen
{
    public class TqcSheenAutomaticFilmApplicatorStandardVirtualDriver : FilmApplicatorDriver, IFilmApplicatorDriver, IDisposable
    {
        #region Constants and Fields
    
        /// <summary>
        /// Picture file attached to every instruction set by InitializeFirst and
        /// RunStageSetInstruction.
        /// </summary>
        private const string pictureName = "TqcSheenAfaStandardV.bmp";
        
        /// <summary>
        /// True after Connect or the protected Initialize, and false again after Dispose;
        /// OperationalState reports NotConnected while it is false.
        /// </summary>
        private bool _connected;

        private bool disposedValue;

        /// <summary>
        /// Static, so one instance finishing InitializeNext marks every instance in the process as
        /// initialized; no member of this class sets it back to true.
        /// </summary>
        private static bool _requiresHardwareInitialization = true;

        /// <summary>
        /// Carriage position in micrometres. It starts at 10 µm, InitializeNext resets it to 0, and
        /// the jog and run commands overwrite it.
        /// </summary>
        private uint _currentPosition = 10;

        /// <summary>
        /// Simulated bed probe temperature in °C, starting at 20 and replaced directly by
        /// SetHeatedBedTemperature.
        /// </summary>
        private double _currentTemperature = 20;

        /// <summary>
        /// Read by GetMainBoardVacuumpump for both its status line and its return value.
        /// </summary>
        private OperationalStates _vacuumPumpState;

        private OperationalStates _vacuumValveState;

        #endregion
        
        #region Constructors and Destructors

        /// <summary>
        /// Loads the message resources first so the resource manager exists before any Initialize
        /// or Run call.
        /// </summary>
        public TqcSheenAutomaticFilmApplicatorStandardVirtualDriver()
        {
            this.LoadMessages();
        }

        #endregion

        #region Public Properties
        public FilmApplicatorDeviceTypes DeviceType
        {
            get
            {
                return FilmApplicatorDeviceTypes.TqcSheenAutomaticFilmApplicatorStandardVirtualDriver;
            }
        }

        /// <summary>
        /// Limits are in micrometres and micrometres per second: distance 0 to 430000 µm (430 mm),
        /// speed 1000 to 500000 µm/s (1 to 500 mm/s), bed 25 to 125 °C. A new object is built on
        /// each read, and RunNext uses MinimumDistanceMuMeter as the return position.
        /// </summary>
        public IFilmApplicatorFeatures Features
        {
            get
            {
                return new FilmApplicatorFeatures
                           {
                               MinimumDistanceMuMeter = 0,
                               MaximumDistanceMuMeter = 430000,
                               MinimumSpeedMuMeterPerS = 1000,
                               MaximumSpeedMuMeterPerS = 500000,
                               MinimumHeatedBedTemperatureCelcius = 25,
                               MaximumHeatedBedTemperatureCelcius = 125
                           };
            }
        }
        #endregion
        
        #region Public Methods and Operators

        /// <summary>
        /// Marks the device connected without any I/O; OperationalState depends on this flag.
        /// </summary>
        public IFilmApplicatorCommandResult Connect()
        {
            this._connected = true;
            return new FilmApplicatorCommandResult { Command = "Connect" };
        }

        public bool IsDeviceInRemoteControlMode()
        {
            return true;
        }

        /// <summary>
        /// Two-step handshake: One checks whether work is needed and shows the ClearForHardwareInit
        /// instruction, and Two completes it only if One ran first (stage counter 1). Two without a
        /// prior One, and Abort, both return Failed. Example: on a fresh process One returns
        /// Succeeded and Two returns Done; a later One returns AlreadyDone, yet still sets the
        /// counter to 1.
        /// </summary>
        public HardwareInitializeResult Initialize(InitStage stage)
        {
            var ret = HardwareInitializeResult.Failed;
            this.ClearState();
            switch (stage)
            {
                case InitStage.One:
                    this._initialisationStage = 0;
                    ret = this.InitializeFirst();
                    // Set after InitializeFirst whatever it returned, so Two is still allowed
                    // after AlreadyDone.
                    this._initialisationStage = 1;
                    break;
                case InitStage.Two:
                    if (this._initialisationStage == 1)
                    {
                        ret = this.InitializeNext();
                        // Reset so that a repeated Two without a new One returns Failed.
                        this._initialisationStage = 0;
                    }
                    break;
                case InitStage.Abort:
                    this._initialisationStage = 0;
                    break;
            }

            this.DumpLog();
            return ret;
        }

        /// <summary>
        /// Lines are appended in call order, so main board lines come first within their list.
        /// DumpCurrentState runs last so the log receives all of them. The Get methods' return
        /// values are discarded here; only the lines they add matter.
        /// </summary>
        public override IFilmApplicatorStatus GetCurrentStatus()
        {
            var result = new FilmApplicatorStatus();
            this.GetMainBoardHardwareStatus(result);
            this.GetMainBoardMovement(result);
            this.GetMainBoardPosition(result);
            this.GetMainBoardClamp(result);
            this.GetMainBoardVacuumpump(result);
            this.GetMainBoardVacuumvalve(result);
            this.GetMainBoardLifterPosition(result);
            this.GetHeatedBedHardwareStatus(result);
            this.GetHeatedBedProbeTemperature(result);
            this.DumpCurrentState(result);
            return result;
        }

        public bool RequiresInitialization()
        {
            return _requiresHardwareInitialization;
        }
        
        /// <summary>
        /// Not being connected takes precedence over the initialization check, and the full
        /// argument does not change the result.
        /// </summary>
        public DeviceOperationalStates OperationalState(bool full)
        {
            if (!this._connected)
            {
                return DeviceOperationalStates.NotConnected;
            }

            if (this.RequiresInitialization())
            {
                return DeviceOperationalStates.RequiringInitialization;
            }

            return DeviceOperationalStates.Operational;
        }
        
        /// <summary>
        /// Runs one step per call. One resets the step counter to 0 and runs step 0, Two runs the
        /// step at the current counter, and both then advance the counter whatever the step
        /// returned. Abort resets the counter and returns Aborting. If the device is not
        /// operational, no step runs, NotOperational is set and Failed is returned.
        /// </summary>
        public RunResult Run(RunStage stage)
        {
            RunResult ret = RunResult.Aborting;
            this.ClearState();

            if (this.OperationalState(false) == DeviceOperationalStates.Operational)
            {
                switch (stage)
                {
                    case RunStage.One:
                        this._runStage = 0;
                        ret = this.RunFirst();
                        this._runStage++;
                        break;
                    case RunStage.Two:
                        // Guards against Two before One: with the counter at 0, nothing runs and
                        // the result stays Aborting.
                        if (this._runStage > 0)
                        {
                            ret = this.RunNext();
                            this._runStage++;
                        }

                        break;
                    case RunStage.Abort:
                        this._runStage = 0;
                        break;
                }
            }
            else
            {
                this.SetInstructionText("NotOperational");
                ret = RunResult.Failed;
            }

            this.DumpLog();
            return ret;
        }

        /// <summary>
        /// The new position takes effect at once, so the next status read reports it; the manually
        /// flag does not change the behaviour.
        /// </summary>
        public IFilmApplicatorCommandResult JogToPosition(int absolutePositionMuMeter, bool manually = false)
        {
            this._currentPosition = (uint)absolutePositionMuMeter;
            return new FilmApplicatorCommandResult {
                                                       Command =
                                                           string.Format(
                                                               "Move To Position {0} micro meter.",
                                                               absolutePositionMuMeter)
                                                   };
        }

        /// <summary>
        /// Same effect as JogToPosition; the run-speed and jogging steps of RunNext differ only in
        /// which of the two they call.
        /// </summary>
        public IFilmApplicatorCommandResult RunToPosition(int absolutePositionMuMeter)
        {
            this._currentPosition = (uint)absolutePositionMuMeter;
            return new FilmApplicatorCommandResult
                       {
                           Command =
                               string.Format(
                                   "Move To Position {0} micro meter.",
                                    absolutePositionMuMeter)
                       };
        }
        
        public override void Dispose()
        {
            this.Dispose(true);
        }

        public IFilmApplicatorCommandResult SetClampState(ClampStates newState)
        {
            return new FilmApplicatorCommandResult { Command = string.Format("Set clamp {0}.", newState) };
        }

        public IFilmApplicatorCommandResult SetVacuumPumpState(OperationalStates newState)
        {
            return new FilmApplicatorCommandResult { Command = string.Format("Set vacuum pump {0}.", newState) };
        }

        public IFilmApplicatorCommandResult SetVacuumValveState(OperationalStates newState)
        {
            return new FilmApplicatorCommandResult { Command = string.Format("Set vacuum valve {0}.", newState) };
        }

        /// <summary>
        /// The value is stored as given and shown by the next GetCurrentStatus with two decimals,
        /// e.g. 60 becomes "Probe temperature is 60.00 Celcius".
        /// </summary>
        public IFilmApplicatorCommandResult SetHeatedBedTemperature(double newTemperatureCelcius)
        {
            var result = new FilmApplicatorCommandResult();
            result.Command = string.Format("Set heated bed temperature to {0} degree Celcius.", newTemperatureCelcius);
            this._currentTemperature = newTemperatureCelcius;
            return result;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Connects and reports whether the boards were already initialized, without changing the
        /// static flag.
        /// </summary>
        protected override InitResult Initialize()
        {
            this._connected = true;

            if (!_requiresHardwareInitialization)
            {
                return InitResult.BoardsAlreadyInitialized;
            }
            else
            {
                return InitResult.BoardsInitialized;
            }
        }

        /// <summary>
        /// Only disconnects, so after disposal OperationalState reports NotConnected; the disposing
        /// argument is not consulted.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            this._connected = false;
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// The base name must match a resource embedded in this assembly; ResourceManager looks
        /// resources up only when a string is requested, so a wrong name surfaces at the first
        /// lookup.
        /// </summary>
        private void LoadMessages()
        {
            Assembly assembly = GetType().Assembly;
            this._messageManager = new ResourceManager("JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Messages", assembly);
        }

        /// <summary>
        /// Sets the stage counter itself, then shows the ClearForHardwareInit instruction with
        /// pictureName (base picture ID plus 2) and marks it as not show-only.
        /// </summary>
        private HardwareInitializeResult InitializeFirst()
        {
            // job done if initialized
            if (!this.RequiresInitialization())
            {
                return HardwareInitializeResult.AlreadyDone;
            }

            this._initialisationStage = 1;
            this.SetInstructionText("ClearForHardwareInit");
            this._lastInstructionPictureID = this._basePictureID + 2;
            this._lastInstructionPicture = pictureName;
            this._lastInstructionShowOnly = false;

            return HardwareInitializeResult.Succeeded;
        }

        /// <summary>
        /// Completes initialization by resetting the carriage position to 0 µm and clearing the
        /// shared flag for all instances.
        /// </summary>
        private HardwareInitializeResult InitializeNext()
        {
            this._currentPosition = 00;
            _requiresHardwareInitialization = false;
            return HardwareInitializeResult.Done;
        }

        /// <summary>
        /// Walks every ConversationIds value and indexes StatusLines by its byte value, so
        /// StatusLines must hold a list for each member. Each line becomes a STATUS log entry
        /// tagged with the conversation name, e.g. MainBoard.
        /// </summary>
        private void DumpCurrentState(FilmApplicatorStatus result)
        {
            foreach (ConversationIds conversationId in System.Enum.GetValues(typeof(ConversationIds)))
            {
                this._logEntries.AddRange(result.StatusLines[(byte)conversationId].Select(statusLine => new LogInfoEntry("STATUS", conversationId.ToString(), statusLine)));
            }
        }
        
        /// <summary>
        /// Always adds the Ok line, plus a second line while the shared flag says initialization is
        /// required.
        /// </summary>
        private void GetMainBoardHardwareStatus(FilmApplicatorStatus result)
        {
            result.StatusLines[(byte)ConversationIds.MainBoard].Add("Status is Ok.");
            if (_requiresHardwareInitialization)
            {
                result.StatusLines[(byte)ConversationIds.MainBoard].Add("Device is not initialized.");
            }

        }

        /// <summary>
        /// Each main board getter takes an optional status object: given one, it appends a line;
        /// given null, it only returns the value. Movement is always reported as stopped.
        /// </summary>
        private bool? GetMainBoardMovement(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add("Device is not moving");
            }

            return false;
        }

        /// <summary>
        /// Converts micrometres to millimetres for the line: the initial 10 µm prints as 0.01 mm,
        /// and 250000 µm as 250 mm.
        /// </summary>
        private uint? GetMainBoardPosition(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(
                    $"Position is {(this._currentPosition/1000.0)} mm");
            }

            return this._currentPosition;
        }

        private ClampStates? GetMainBoardClamp(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add("Clamp is closed.");
            }

            return ClampStates.Closed;
        }

        private OperationalStates? GetMainBoardVacuumpump(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add($"Vacuum pump is {this._vacuumPumpState}.");
            }

            return this._vacuumPumpState;
        }

        private OperationalStates? GetMainBoardVacuumvalve(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add($"Vacuum valve is {this._vacuumValveState}.");
            }

            return this._vacuumValveState;
        }

        /// <summary>
        /// The lifter position is fixed at UNDEFINED in this simulation.
        /// </summary>
        private LifterPostion? GetMainBoardLifterPosition(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add("Lifter position is Undefined.");
            }

            return LifterPostion.UNDEFINED;
        }

        /// <summary>
        /// Same pattern as the main board status, but written to the HeatedBedOption list.
        /// </summary>
        private void GetHeatedBedHardwareStatus(FilmApplicatorStatus result)
        {
            result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Status is Ok.");
            if (_requiresHardwareInitialization)
            {
                result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Device is not initialized.");
            }

        }

        private double? GetHeatedBedProbeTemperature(FilmApplicatorStatus statusLines = null)
        {
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.HeatedBedOption].Add(
                    $"Probe temperature is {this._currentTemperature:0.00} Celcius");
            }

            return this._currentTemperature;
        }

        /// <summary>
        /// Entry point for step 0. It returns Failed before any step while initialization is still
        /// required; otherwise it delegates to RunNext with the counter at 0.
        /// </summary>
        private RunResult RunFirst()
        {
            if (this.RequiresInitialization())
            {
                return RunResult.Failed;
            }
            return this.RunNext();
        }

        /// <summary>
        /// Step table keyed by the counter that Run maintains: 0 chart placement instruction
        /// (with-vacuum text when vacuum is On), 1 vacuum on, 2 jog to start, 3 applicator
        /// instruction, 4 run to stop, 5 removal instruction, 6 jog back, 7 vacuum off. Any counter
        /// beyond 7 returns Aborting.
        /// </summary>
        private RunResult RunNext()
        {
            switch (this._runStage)
            {
                case 0:
                    return this.RunStageSetInstruction(this._settings.RunSettings.VacuumState == VacuumStates.On ? "PlaceTestChartWithVacuum" : "PlaceTestChart");

                case 1:
                    return this.RunStageSwitchVacuum(OperationalStates.On);

                case 2:
                    return this.RunStageMoveAtJoggingSpeed(this._settings.RunSettings.RunStartPositionMuMeter);

                case 3:
                    return this.RunStageSetInstruction("PlaceApplicator");

                case 4: 
                    var result = this.RunStageMoveAtRunSpeed(this._settings.RunSettings.RunStopPositionMuMeter);
                    if (result != RunResult.OperationCompleted)
                    {
                        return result;
                    }
                    // A successful coating stroke reports Done rather than OperationCompleted; any
                    // other result passes through unchanged.
                    return RunResult.Done;

                case 5:
                    // With auto return off, the operator is told to remove the applicator;
                    // otherwise the step only completes.
                    if (this._settings.RunSettings.AutoReturn == OperationalStates.Off)
                    {
                        return this.RunStageSetInstruction("RemoveApplicator");
                    }
                    return RunResult.OperationCompleted;

                case 6:
                    // MinimumDistanceMuMeter is 0, so the carriage returns to 0 µm.
                    return this.RunStageMoveAtJoggingSpeed(this.Features.MinimumDistanceMuMeter);

                case 7:
                    // The switch result is ignored and the run ends with Succeeded.
                    this.RunStageSwitchVacuum(OperationalStates.Off);
                    return RunResult.Succeeded;
                default:
                    return RunResult.Aborting;
            }
        }

        /// <summary>
        /// Every instruction step uses the same picture as initialization and completes
        /// immediately, since no hardware is waited on.
        /// </summary>
        private RunResult RunStageSetInstruction(string runStageDescription)
        {
            this.SetInstructionText(runStageDescription);
            this._lastInstructionPictureID = this._basePictureID + 2;
            this._lastInstructionPicture = pictureName;
            this._lastInstructionShowOnly = false;
            return RunResult.OperationCompleted;
        }

        /// <summary>
        /// Returns ParameterError when the command result reports failure, and OperationCompleted
        /// otherwise.
        /// </summary>
        private RunResult RunStageMoveAtRunSpeed(int stopPositionMuMeter)
        {
            if (!this.RunToPosition(stopPositionMuMeter).Succeeded)
            {
                return RunResult.ParameterError;
            }

            return RunResult.OperationCompleted;
        }

        private RunResult RunStageMoveAtJoggingSpeed(int stopPositionMuMeter)
        {
            if (!this.JogToPosition(stopPositionMuMeter).Succeeded)
            {
                return RunResult.ParameterError;
            }

            return RunResult.OperationCompleted;
        }

        private RunResult RunStageSwitchVacuum(OperationalStates requestedState)
        {
            // With vacuum enabled in the run settings, the valve and then the pump follow
            // requestedState. Otherwise both are set Off whatever was requested, so step 1 does
            // not turn vacuum on. Either failed command yields MiscError.
            var vacuumState = this._settings.RunSettings.VacuumState;
            if (vacuumState == VacuumStates.On)
            {
                var resultValve = this.SetVacuumValveState(requestedState);
                var resultPump = this.SetVacuumPumpState(requestedState);
                if ((!resultValve.Succeeded)
                    || (!resultPump.Succeeded))
                {
                    return RunResult.MiscError;
                }
                return RunResult.OperationCompleted;
            }
            else
            {
                var resultValve = this.SetVacuumValveState(OperationalStates.Off);
                var resultPump = this.SetVacuumPumpState(OperationalStates.Off);

                if ((!resultValve.Succeeded)
                    || (!resultPump.Succeeded))
                {
                    return RunResult.MiscError;
                }
                return RunResult.OperationCompleted;
            }
        }

        #endregion
    }

}
