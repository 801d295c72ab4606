using System.ComponentModel;

namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing
{
    /// <summary>
    /// Class with the allowed enumerations for this interface.
    /// </summary>
    public class Enumerations
    {
        /// <summary>
        /// Allowed list of film applicator device types.
        /// </summary>
        public enum FilmApplicatorDeviceTypes
        {
            /// <summary>
            /// TqcSheen Automatic Film Applicator standard.
            /// </summary>
            [Description("TQC Sheen Automatic Film Applicator standard")]
            TqcSheenAutomaticFilmApplicatorStandard,
            /// <summary>
            /// Virtual TqcSheen Automatic Film Applicator standard.
            /// </summary>
            [Description("Virtual TQC Sheen Automatic Film Applicator standard")]
            VirtualTqcSheenAutomaticFilmApplicatorStandard,
            /// <summary>
            /// From here on each name is only a second name for a value above, so these add no new
            /// values. Enum.GetValues lists each such value once per name, and ToString on a shared
            /// value may return any of its names. A new member without an initializer placed below
            /// an alias gets the aliased value plus one, so here it would reuse 1.
            /// </summary>
            Standard = TqcSheenAutomaticFilmApplicatorStandard,
            TqcSheenAutomaticFilmApplicatorStandardDriver = TqcSheenAutomaticFilmApplicatorStandard,
            TqcSheenAutomaticFilmApplicatorStandardVirtualDriver = VirtualTqcSheenAutomaticFilmApplicatorStandard,
            /// <summary>
            /// The explicit 100 keeps UnSet apart from the device types however many are added
            /// above it. A new member placed after UnSet without an initializer would get 101.
            /// </summary>
            UnSet = 100,
        }

        /// <summary>
        /// Allowed list of temperature units by the device. the values in parentheses are the numeric values that can be send to the device 
        /// in order to specify the units
        /// </summary>
        public enum TemperatureUnits
        {
            /// <summary>
            /// Degrees celcius.
            /// </summary>
            Celcius = 0, // 00
            /// <summary>
            /// Degrees fahrenheit.
            /// </summary>
            Fahrenheit = 1, // 01
        }
        /// <summary>
        /// Allowed list of speed units by the device. the values in parentheses are the numeric values that can be send to the device 
        /// in order to specify the units
        /// </summary>
        public enum SpeedUnits
        {
            /// <summary>
            /// Millimeter per second.
            /// </summary>
            mmPerSecond = 0, // 02, 03
            /// <summary>
            /// Centimeter per second.
            /// </summary>
            cmPerSecond = 1, // 09, 0A
            /// <summary>
            /// Inch per second.
            /// </summary>
            inchPerSecond = 2, // 13, 14
        }
        /// <summary>
        /// Allowed list of length units by the device. the values in parentheses are the numeric values that can be send to the device 
        /// in order to specify the units
        /// </summary>
        public enum LengthUnits
        {
            /// <summary>
            /// Millimeter.
            /// </summary>
            mm = 0, // 04
            /// <summary>
            /// Centimeter.
            /// </summary>
            cm = 1, // 0B
            /// <summary>
            /// Inch.
            /// </summary>
            inch = 2, // 07
        }
        /// <summary>
        /// Allowed list of operational states by the device. the values in parentheses are the numeric values that can be send to the device 
        /// in order to specify the state.
        /// </summary>
        public enum OperationalStates
        {
            /// <summary>
            /// Off.
            /// </summary>
            Off = 0, // 02
            /// <summary>
            /// On.
            /// </summary>
            On = 1, // 03,
            /// <summary>
            /// These upper-case names share 0 and 1 with Off and On. A switch cannot list both Off
            /// and OFF, because two case labels with the same value do not compile.
            /// </summary>
            OFF = Off,
            ON = On,
        }
        /// <summary>
        /// Allowed list of vacuum states. the values in parentheses are the numeric values that can be sent to the device 
        /// in order to specify the state.
        /// </summary>
        public enum VacuumStates
        {
            /// <summary>
            /// Automatic.
            /// </summary>
            Automatic = 0, // 00
            /// <summary>
            /// Off.
            /// </summary>
            Off = 1, // 01,
            /// <summary>
            /// On and Included both mean Automatic, so they carry 0, and Off carries 1. Checking
            /// for On is therefore the same as checking for Automatic.
            /// </summary>
            On = Automatic,
            Included = Automatic,
        }
        /// <summary>
        /// Allowed list of clamp states. the values in parentheses are the numeric values that can be sent to the device 
        /// in order to specify the state.
        /// </summary>
        public enum ClampStates
        {
            /// <summary>
            /// Closed.
            /// </summary>
            Closed = 0, // 02
            /// <summary>
            /// Open.
            /// </summary>
            Open = 1, // 03
        }
        /// <summary>
        /// Allowed list of operational states by the filmapplicator.
        /// </summary>
        public enum DeviceOperationalStates
        {
            /// <summary>
            /// Device is operational.
            /// </summary>
            Operational,
            /// <summary>
            /// device is not connected.
            /// </summary>
            NotConnected,
            /// <summary>
            /// Device is not in remote control mode.
            /// </summary>
            NotInRemoteControlMode,
            /// <summary>
            /// Device hardware is not initialized.
            /// </summary>
            NotHardwareInitialized,
            /// <summary>
            /// Lifter in wrong position.
            /// </summary>
            LifterInWrongPosition,
            /// <summary>
            /// These are second names only, so a value check against any one of them also matches
            /// the first name it points to.
            /// </summary>
            FullyOperational = Operational,
            NotPysicallyConnected = NotConnected,
            NotInRemoteMode = NotInRemoteControlMode,
            RequiresInitialization = NotHardwareInitialized,
            RequiringInitialization = NotHardwareInitialized,
            /// <summary>
            /// NotOperational is the same value as LifterInWrongPosition, not a separate catch-all
            /// state. A device reporting a lifter in the wrong position also compares equal to
            /// NotOperational.
            /// </summary>
            NotOperational = LifterInWrongPosition,
        }
        /// <summary>
        /// List of allowed result states when initializing a film applicator.
        /// </summary>
        public enum InitResult
        {
            /// <summary>
            /// Initialization succeeded.
            /// </summary>
            FaInitSuccess,
            /// <summary>
            /// Initialization succeeded, hardware initialization necesssary.
            /// </summary>
            FaInitSuccessRequiresHardwareInitialization,
            /// <summary>
            /// Initialization failed because device was not in the correct mode.
            /// </summary>
            FaInitFailedNotInExternalControlMode,
            /// <summary>
            /// Initialization failed because connection could not be established.
            /// </summary>
            FaInitFailedUnableToConnect,
            /// <summary>
            /// Initialization failed because a device error was detected.
            /// </summary>
            FaInitFailedDeviceError,
            /// <summary>
            /// Several names share each result value. BoardsAlreadyInitialized equals
            /// FaInitSuccess, and BoardsInitialized equals
            /// FaInitSuccessRequiresHardwareInitialization. Logging with ToString may therefore
            /// show a different name from the one that was set.
            /// </summary>
            Success = FaInitSuccess,
            OK = FaInitSuccess,
            BoardsAlreadyInitialized = FaInitSuccess,
            HardwareInitializationRequired = FaInitSuccessRequiresHardwareInitialization,
            HardwareInitRequired = FaInitSuccessRequiresHardwareInitialization,
            BoardsInitialized = FaInitSuccessRequiresHardwareInitialization,
            WrongMode = FaInitFailedNotInExternalControlMode,
            HardwareNotInExternalMode = FaInitFailedNotInExternalControlMode,
            DeviceNotFound = FaInitFailedUnableToConnect,
            Error = FaInitFailedDeviceError,
        }
        /// <summary>
        /// List of allowed stages for initialization.
        /// </summary>
        public enum InitStage
        {
            /// <summary>
            /// First step of initialization.
            /// </summary>
            FaInitFirst,
            /// <summary>
            /// Next step of initialization.
            /// </summary>
            FaInitNext,
            /// <summary>
            /// End of initialization.
            /// </summary>
            FaInitEnded,
            /// <summary>
            /// One and Two are named by position, but they carry 0 and 1 because they point to
            /// FaInitFirst and FaInitNext. Casting (InitStage)1 yields the stage named Two, not
            /// One.
            /// </summary>
            StartHwInit = FaInitFirst,
            One = FaInitFirst,
            SettingsAreRequired = FaInitFirst,
            HwiStage = FaInitNext,
            Two = FaInitNext,
            HardwareIsBusy = FaInitNext,
            Abort = FaInitEnded,
            InitIsComplete = FaInitEnded,
        }
        /// <summary>
        /// List of allowed result when trying to perform hardware initialization.
        /// </summary>
        public enum HardwareInitializeResult
        {
            /// <summary>
            /// Hardware initialization successfully completed.
            /// </summary>
            FaHardwareInitializeSucceededCompleted,
            /// <summary>
            /// Hardware initialization is succesfull but another action is required.
            /// </summary>
            FaHardwareInitializeSucceededStartNextStage,
            /// <summary>
            /// Hardware initialization failed.
            /// </summary>
            FaHardwareInitializeFailed,
            /// <summary>
            /// Hardware initialization failed because and invalid stage was selected.
            /// </summary>
            FaHardwareInitializeFailedInvalidStage,
            /// <summary>
            /// Hardware initialization is not necessary.
            /// </summary>
            FaHardwareInitializeIgnored,
            /// <summary>
            /// Succeeded does not equal Success. Succeeded points to
            /// FaHardwareInitializeSucceededStartNextStage, which means another stage still has to
            /// run, while Success means the process is complete.
            /// </summary>
            Success = FaHardwareInitializeSucceededCompleted,
            Done = FaHardwareInitializeSucceededCompleted,
            InitDone = FaHardwareInitializeSucceededCompleted,
            NextStepRequired = FaHardwareInitializeSucceededStartNextStage,
            Succeeded = FaHardwareInitializeSucceededStartNextStage,
            SettingsAreRequired = FaHardwareInitializeSucceededStartNextStage,
            Failed = FaHardwareInitializeFailed,
            Error = FaHardwareInitializeFailed,
            ErrorTryAgain = FaHardwareInitializeFailed,
            /// <summary>
            /// NotIntialized, AlreadyDone and HardwareIsBusy all share the value of
            /// FaHardwareInitializeIgnored. Callers therefore cannot tell these cases apart by
            /// value.
            /// </summary>
            NotIntialized = FaHardwareInitializeIgnored,
            AlreadyDone = FaHardwareInitializeIgnored,
            HardwareIsBusy = FaHardwareInitializeIgnored,
        }
        /// <summary>
        /// List of allowed stages for hardware initialization.
        /// </summary>
        public enum HardwareInitializeStage
        {
            /// <summary>
            /// First step of hardware initialization.
            /// </summary>
            FaHardwareInitializeFirst,
            /// <summary>
            /// Next step of hardware initialization.
            /// </summary>
            FaHardwareInitializeNext,
            /// <summary>
            /// End of hardware initialization.
            /// </summary>
            FaHardwareInitializeEnded
        }
        /// <summary>
        /// List of allowed results for release.
        /// </summary>
        public enum ReleaseResult
        {
            /// <summary>
            /// The release succeeded.
            /// </summary>
            FaReleaseSucceeded,
            /// <summary>
            /// The release failed.
            /// </summary>
            FaReleaseFailed
        }

        /// <summary>
        /// List of allowed stages for release.
        /// </summary>
        public enum ReleaseStage
        {
            /// <summary>
            /// First step of release.
            /// </summary>
            FaReleaseFirst,
            /// <summary>
            /// Next step of release.
            /// </summary>
            FaReleaseNext,
            /// <summary>
            /// End of release.
            /// </summary>
            FaReleaseEnded
        }
        /// <summary>
        /// List of allowed run results.
        /// </summary>
        public enum RunResult
        {
            /// <summary>
            /// Run succeeded and was completed.
            /// </summary>
            FaRunSucceededCompleted,
            /// <summary>
            /// Run succeeded and another action required.
            /// </summary>
            FaRunSucceededStartNextStage,
            /// <summary>
            /// Run succeeded an a measurement is required.
            /// </summary>
            FaRunSucceededStartMeasurement,
            /// <summary>
            /// Run failed because the device was not operational.
            /// </summary>
            FaRunFailedNotOperational,
            /// <summary>
            /// Run failed because an invalid stage was selected.
            /// </summary>
            FaRunFailedInvalidStage,
            /// <summary>
            /// Run failed because of a vacuum pump error.
            /// </summary>
            FaRunFailedVacuumError,
            /// <summary>
            /// Run failed because of a jog error.
            /// </summary>
            FaRunFailedJogError,
            /// <summary>
            /// Run failed because of a general runtime error.
            /// </summary>
            FaRunFailedRunError,
            /// <summary>
            /// Names that read alike can point to different results. OperationCompleted means start
            /// the next stage, Done and FilmApplied mean start a measurement, and Failed is the
            /// not-operational failure. Compare by value, not by name.
            /// </summary>
            Success = FaRunSucceededCompleted,
            Succeeded = FaRunSucceededCompleted,
            NextStepRequired = FaRunSucceededStartNextStage,
            OperationCompleted = FaRunSucceededStartNextStage,
            ReadyForNextAction = FaRunSucceededStartNextStage,
            MeasureStepRequired = FaRunSucceededStartMeasurement,
            Done = FaRunSucceededStartMeasurement,
            FilmApplied = FaRunSucceededStartMeasurement,
            NotOperational = FaRunFailedNotOperational,
            Failed = FaRunFailedNotOperational,
            ErrorNotOperational = FaRunFailedNotOperational,
            /// <summary>
            /// Aborting equals FaRunFailedInvalidStage and MiscError equals FaRunFailedVacuumError.
            /// Checks written against these names also catch those failures.
            /// </summary>
            Aborting = FaRunFailedInvalidStage,
            MiscError = FaRunFailedVacuumError,
            ParameterError = FaRunFailedJogError,
            ErrorMoveFailed = FaRunFailedJogError,
            ErrorStopRun = FaRunFailedRunError,
            ErrorValueNotSet = FaRunFailedRunError,
        }
        /// <summary>
        /// List of stages for the run process.
        /// </summary>
        public enum RunStage
        {
            /// <summary>
            /// First step of the run.
            /// </summary>
            FaRunFirst,
            /// <summary>
            /// Next step of the run.
            /// </summary>
            FaRunNext,
            /// <summary>
            /// Last step of the run.
            /// </summary>
            FaRunEnded,
            /// <summary>
            /// One and Two carry 0 and 1, the values of FaRunFirst and FaRunNext. Abort and
            /// RunIsComplete are both FaRunEnded, so an aborted run and a completed run send the
            /// same stage value.
            /// </summary>
            Init = FaRunFirst,
            One = FaRunFirst,
            FirstAction = FaRunFirst,
            Next = FaRunNext,
            Two = FaRunNext,
            NextAction = FaRunNext,
            Abort = FaRunEnded,
            RunIsComplete = FaRunEnded,
        }
        /// <summary>
        /// List of supported driver languages.
        /// </summary>
        public enum Languages
        {
            /// <summary>
            /// English.
            /// </summary>
            English,
            /// <summary>
            /// Dutch.
            /// </summary>
            Nederlands,
            /// <summary>
            /// French.
            /// </summary>
            Frans,
            /// <summary>
            /// German.
            /// </summary>
            Duits
        }
    }
}
