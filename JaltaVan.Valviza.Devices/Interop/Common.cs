using System;
using System.Collections.Generic;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Communications.Logging;
using JaltaVan.Valviza.Devices.Interop.Configuration;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Processing;
using JaltaVan.Valviza.Devices.Interop.Scales;
using Valviza.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Spectros.Logging;

namespace JaltaVan.Valviza.Devices.Interop
{
    #region Enumerations
    
    // This is used to link parameter enumerations to their respective GUI enumeration counter parts.
    // The GUI enumerations are defined in the .idl file so we can't use the .NET enumerations in the
    // interface. By requesting the parameter enum translated to a compatible TypedValue String we know
    // which values we should use.
    public static class ParameterEnumerations
    {
        /// <summary>List of allowed device classes.</summary>
        public enum ConnectionDeviceClasses
        {
            /// <summary>The device is connecting over a ComPort</summary>
            ComPort,
            /// <summary>The device is connecting over a USB port</summary>
            USB,
            /// <summary>The device is connecting over a ComPort</summary>
            ComPort2,
            /// <summary>The device is connecting over a Ulc serial connection</summary>
            UlcSerialPort,
            /// <summary>The device is connecting over a LAN port</summary>
            Lan,
            /// <summary>The device is connecting using the manufacturer supplied driver</summary>
            Manufacturer,
            /// <summary>Result used when no valid value to set the parameter is found</summary>
            Invalid,
            /// <summary>
            /// Each name assigned another member shares that member's integer, so COMPort,
            /// SerialPort, IDeviceSerialCom and ConnectionComport are all 0 and compare equal to
            /// ComPort. Enum.Parse on any of them yields 0. default(ConnectionDeviceClasses) is
            /// ComPort, not Invalid.
            /// </summary>
            COMPort = ComPort,
            SerialPort = ComPort,
            IDeviceSerialCom = ComPort,
            ConnectionComport = ComPort,
            /// <summary>
            /// Usb, UsbPort and IDeviceUsb are all 1. Usb and USB differ only in case, so a
            /// case-insensitive parse of either spelling gives 1 whichever name matches first.
            /// </summary>
            Usb = USB,
            UsbPort = USB,
            IDeviceUsb = USB,
            COMPort2 = ComPort2,
            SerialPortUlc = UlcSerialPort,
            /// <summary>
            /// TcpIp, TcpIpPort and IDeviceTcp all equal Lan (4).
            /// </summary>
            TcpIp = Lan,
            TcpIpPort = Lan,
            IDeviceTcp = Lan,
            /// <summary>
            /// The names from here on carry explicit values 100 to 109, clear of the implicit range
            /// 0 to 6. A new primary member added before Invalid moves Invalid up by one without
            /// colliding with these.
            /// </summary>
            IDeviceVirtualCom = 100,
            SerialPortResume = 101,
            ComPortXonXoff = 102,
            ConnectionFree = 103,
            FTClass = 104,
            FtdiUsb = 105,
            HID = 106,
            USBCom = 107,
            UsbSerialBridge = 108,
            /// <summary>
            /// Manual is 109, the last explicit value, so a name added after it without an
            /// initializer would become 110.
            /// </summary>
            Manual = 109,
        }

        /// <summary>List of allowed aperture types</summary>
        public enum ApertureTypes
        {
            /// <summary>Extra Large Aperture View</summary>
            XLAV, // 730 X-LAV is installed”
            /// <summary>Large Aperture View</summary>
            LAV, // “3 4 Large LAV is intalled”
            /// <summary>Medium Aperture View</summary>
            MAV, // “3 6 Medium MAV is installed”
            /// <summary>Small Aperture View</summary>
            SAV, // “3 7 Small SAV is installed”, 8 if below DE95, 8.5 if > DE95
            /// <summary>Ultra Small Aperture View</summary>
            USAV, // Ultra Small USAV is installed
            /// <summary>Extra Ultra Small Aperture View</summary>
            XUSAV, // Extra Ultra Small X-USAV is installed
            /// <summary>Result used when no valid value to set the parameter is found</summary>
            Invalid,
            /// <summary>
            /// The DataColour_ names are aliases of the primary apertures, 0 for XLAV through 5 for
            /// XUSAV. Invalid stays 6.
            /// </summary>
            DataColour_XLAV = XLAV,
            DataColour_LAV = LAV,
            DataColour_MAV = MAV,
            DataColour_SAV = SAV,
            DataColour_USAV = USAV,
            DataColour_XUSAV = XUSAV,
            /// <summary>
            /// Aperture (100) and NotSpecified (101) are values of their own, so they never equal
            /// an aperture or Invalid. MeasurementAperture is declared through Aperture and is
            /// therefore also 100.
            /// </summary>
            Aperture = 100,
            NotSpecified = 101,
            MeasurementAperture = Aperture,
        }				
    }

    namespace Spectros.Interfacing
    {
    /// <summary>List of allowed result states when initializing a spectro</summary>
    public enum InitResult
    {
        /// <summary>Initialization succeeded</summary>
        spm_initSuccess,
	    /// <summary>Initialization succeeded, calibration necesssary</summary>
        spm_initSuccess_RequiresCalibration,
	    /// <summary>Initialization failed because device was not found</summary>
        spm_initFail_SpectroNotFound,	
	    /// <summary>Initialization failed because connection could not be established</summary>
        spm_initFail_UnableToConnect,
	    /// <summary>Initialization failed because a device error was detected</summary>
        spm_initFail_SpectroInError,
        /// <summary>
        /// The primary members are 0 to 4 in declaration order, and every name below is an alias of
        /// one of them. Once converted to the enum, InitWarning, InitSuccessAndCalibrated and
        /// OkToMeasure cannot be told apart from spm_initSuccess (0). default(InitResult) is
        /// success.
        /// </summary>
        Ok = spm_initSuccess,
        Success = spm_initSuccess,
        Succeeded = spm_initSuccess,
        Connected = spm_initSuccess,
        Initialized = spm_initSuccess,
        InitSuccess = spm_initSuccess,
        InitSuccessAndCalibrated = spm_initSuccess,
        OkToMeasure = spm_initSuccess,
        InitWarning = spm_initSuccess,
        /// <summary>
        /// All calibration-related names collapse to 1. A switch cannot list both an alias and its
        /// primary, because equal constants are duplicate case labels and do not compile.
        /// </summary>
        RequiresCalibration = spm_initSuccess_RequiresCalibration,
        CalibrationNeeded = spm_initSuccess_RequiresCalibration,
        CalibrationRequired = spm_initSuccess_RequiresCalibration,
        NeedCalibration = spm_initSuccess_RequiresCalibration,
        NeedsCalibration = spm_initSuccess_RequiresCalibration,
        NoCalibration = spm_initSuccess_RequiresCalibration,
        OkToCalibrate = spm_initSuccess_RequiresCalibration,
        SpectroCalibrationNeeded = spm_initSuccess_RequiresCalibration,
        SuccessCalibrationRequired = spm_initSuccess_RequiresCalibration,
        /// <summary>
        /// NotConnected, InvalidIdentity, NotSupported and FailedIdentification all become
        /// SpectroNotFound (2). A caller learns only that identification failed, not which way.
        /// </summary>
        SpectroNotFound = spm_initFail_SpectroNotFound,
        NotConnected = spm_initFail_SpectroNotFound,
        InitDeviceNotConnected = spm_initFail_SpectroNotFound,
        InvalidIdentity = spm_initFail_SpectroNotFound,
        InvalidSpectro = spm_initFail_SpectroNotFound,
        NotSupported = spm_initFail_SpectroNotFound,
        FailedIdentification = spm_initFail_SpectroNotFound,
        /// <summary>
        /// CommandFailed and InitPortError are grouped with the communication failures as
        /// UnableToConnect (3).
        /// </summary>
        CommunicationError = spm_initFail_UnableToConnect,
        CommunicationFailure = spm_initFail_UnableToConnect,
        FailedCommunicating = spm_initFail_UnableToConnect,
        InitCommunicationFailed = spm_initFail_UnableToConnect,
        InitPortError = spm_initFail_UnableToConnect,
        CommandFailed = spm_initFail_UnableToConnect,
        /// <summary>
        /// Every remaining failure name, including ExceptionError and UnknownError, maps to
        /// SpectroInError (4).
        /// </summary>
        ExceptionError = spm_initFail_SpectroInError,
        Failed = spm_initFail_SpectroInError,
        Failure = spm_initFail_SpectroInError,
        InitFail = spm_initFail_SpectroInError,
        InitSpectroError = spm_initFail_SpectroInError,
        InitializationFailed = spm_initFail_SpectroInError,
        RuntimeError = spm_initFail_SpectroInError,
        SetupFailed = spm_initFail_SpectroInError,
        SpectroError = spm_initFail_SpectroInError,
        UnknownError = spm_initFail_SpectroInError,
    };
    /// <summary>List of allowed clearing result states after a clear was performed</summary>
    public enum DBClearResult
    {
        /// <summary>Data clear completed successfully</summary>
        spm_DBClearSuccess_Completed,	
	    /// <summary>Data clear was successfull but another action is required</summary>
        spm_DBClearSuccess_StartNextStage,
	    /// <summary>Data clear failed because the device was in error</summary>
        spm_DBClearFail_SpecroInError,	
	    /// <summary>Data clear failed because the device was not operational</summary>
        spm_DBClearFail_SpectroNotInitialized,
	    /// <summary>Data clear failed because the stage is not supported</summary>
        spm_DBClearFail_InvalidStage,	
	    /// <summary>The requested data clear operation is not supported</summary>
        spm_DBClear_NotImplemented,
        /// <summary>Data clear ended</summary>
        spm_DBClear_Ended,
        /// <summary>
        /// Primary values run 0 to 6 in declaration order. For a value with several names, ToString
        /// and Enum.GetName return one of them with no defined choice, so text produced from a
        /// DBClearResult may show an alias rather than the spm_ name.
        /// </summary>
        Success = spm_DBClearSuccess_Completed,
        Ok = spm_DBClearSuccess_Completed,
        Succes = spm_DBClearSuccess_Completed,
        Completed = spm_DBClearSuccess_Completed,
        DBClearSuccess = spm_DBClearSuccess_Completed,
        /// <summary>
        /// SendingInstruction, NextStageMeasure and SecondStageNeeded all report StartNextStage
        /// (1), the value that says another action is required.
        /// </summary>
        SendingInstruction = spm_DBClearSuccess_StartNextStage,
        NextStageMeasure = spm_DBClearSuccess_StartNextStage,
        SecondStageNeeded = spm_DBClearSuccess_StartNextStage,
        /// <summary>
        /// UserAborted and Unknown are grouped under SpecroInError (2), so an abort reads the same
        /// as a device error.
        /// </summary>
        Error = spm_DBClearFail_SpecroInError,
        Failed = spm_DBClearFail_SpecroInError,
        DBClearFailed = spm_DBClearFail_SpecroInError,
        DBClearCommunicationsError = spm_DBClearFail_SpecroInError,
        InternalError = spm_DBClearFail_SpecroInError,
        Unknown = spm_DBClearFail_SpecroInError,
        UserAborted = spm_DBClearFail_SpecroInError,
        /// <summary>
        /// NotConnected, NoDeviceConnected and DBClearInitializeFailed all equal
        /// SpectroNotInitialized (3). NotSupported, below, equals NotImplemented (5).
        /// </summary>
        NotConnected = spm_DBClearFail_SpectroNotInitialized,
        NoDeviceConnected = spm_DBClearFail_SpectroNotInitialized,
        DBClearInitializeFailed = spm_DBClearFail_SpectroNotInitialized,
        NotImplemented = spm_DBClear_NotImplemented,
        NotSupported = spm_DBClear_NotImplemented,
        /// <summary>
        /// NothingToClear equals spm_DBClear_Ended (6), not Completed (0).
        /// </summary>
        NothingToClear = spm_DBClear_Ended,
    };
    /// <summary>List of allowed results after release was performed</summary>
    public enum ReleaseResult
    {
        /// <summary>The release succeeded</summary>
        spm_releaseSuccess,
	    /// <summary>The release failed</summary>
        spm_releaseFail,
        Success = spm_releaseSuccess,
        Succeeded = spm_releaseSuccess,
    };
    /// <summary>List of allowed results states when reset has completed</summary>
    public enum ResetResult
    {
        /// <summary>Reset has completed successfully</summary>
	spm_resetSuccess_Completed,			
	/// <summary>Reset has completed successfully, but calibration is required</summary>
	spm_resetSuccess_Completed_RequiresCalibration,	

	/// <summary>Reset has succeeded, but further actions are required</summary>
	spm_resetSuccess_StartNextStage, 
	
	/// <summary>Last resetting step has been reached</summary>
	spm_reset_Ended,			

	/// <summary>The device has not been succesfully initialized</summary>
	spm_resetFail_SpectroNotInitialized,	
	/// <summary>The device is reporting an error state</summary>
	spm_resetFail_SpectroInError,			
	/// <summary>The reset stage used is not supported by the device</summary>
	spm_resetFail_InvalidStage,
        /// <summary>
        /// Primary values are 0 to 6. ResetWarning shares 0 with Completed, so a warning is no
        /// longer visible once the value is stored.
        /// </summary>
        Ok = spm_resetSuccess_Completed,
        Success = spm_resetSuccess_Completed,
        Succes = spm_resetSuccess_Completed,
        Completed = spm_resetSuccess_Completed,
        ResetSuccess = spm_resetSuccess_Completed,
        ResetWarning = spm_resetSuccess_Completed,
        /// <summary>
        /// The six calibration-required names are all 1, which is still a success value.
        /// </summary>
        RequiresCalibration = spm_resetSuccess_Completed_RequiresCalibration,
        NeedsCalibration = spm_resetSuccess_Completed_RequiresCalibration,
        CompletedNotCalibrated = spm_resetSuccess_Completed_RequiresCalibration,
        ResetSuccessNotCalibrated = spm_resetSuccess_Completed_RequiresCalibration,
        SuccessCalibrationRequired = spm_resetSuccess_Completed_RequiresCalibration,
        WarningNoCalibraton = spm_resetSuccess_Completed_RequiresCalibration,
        /// <summary>
        /// Repeat, Execute and ResetInProgress all equal StartNextStage (2).
        /// </summary>
        SendingInstruction = spm_resetSuccess_StartNextStage,
        InstructionRequred = spm_resetSuccess_StartNextStage,
        PerformingStep = spm_resetSuccess_StartNextStage,
        Repeat = spm_resetSuccess_StartNextStage,
        ResetInProgress = spm_resetSuccess_StartNextStage,
        Execute = spm_resetSuccess_StartNextStage,
        /// <summary>
        /// End is the only alias of spm_reset_Ended (3).
        /// </summary>
        End = spm_reset_Ended,
        NotConnected = spm_resetFail_SpectroNotInitialized,
        FailNoSpectro = spm_resetFail_SpectroNotInitialized,
        Failure_Initialization = spm_resetFail_SpectroNotInitialized,
        ResetNotInitialized = spm_resetFail_SpectroNotInitialized,
        /// <summary>
        /// UsingResettingOrCalbrating is counted as SpectroInError (5), alongside communication and
        /// internal errors.
        /// </summary>
        Error = spm_resetFail_SpectroInError,
        ResetError = spm_resetFail_SpectroInError,
        ResetFailed = spm_resetFail_SpectroInError,
        ResetCommunicationsError = spm_resetFail_SpectroInError,
        Failure_General = spm_resetFail_SpectroInError,
        InternalError = spm_resetFail_SpectroInError,
        Unknown = spm_resetFail_SpectroInError,
        UsingResettingOrCalbrating = spm_resetFail_SpectroInError,
        /// <summary>
        /// NotSupported and FailNotImplemented are reported as an invalid stage (6).
        /// </summary>
        NotSupported = spm_resetFail_InvalidStage,
        FailNotImplemented = spm_resetFail_InvalidStage,
        UnknownStageRequested = spm_resetFail_InvalidStage,
        UnknownStep = spm_resetFail_InvalidStage,			
    };
    /// <summary>List of allowed results for measure</summary>
    public enum MeasureResult
    { 
        /// <summary>The measure has succeeded and completed its work</summary>
	    spm_measureSuccess_Completed,				
	
	    /// <summary>The measure has succeeded and completed its work, but the device needs calibration</summary>
	    spm_measureSuccess_CompletedCalibrationRequired,
	    
	    /// <summary>The measure has succeeded, but further actions are required</summary>
	    spm_measureSuccess_StartNextStage,			
	    
	    /// <summary>The last measuring step has been reached</summary>
	    spm_measure_Ended,				
	
	    /// <summary>The device indicates that a calibration is required</summary>
	    spm_measureFail_SpectroRequiresCalibration,	
	    
	    /// <summary>The device in not initialized</summary>
	    spm_measureFail_SpectroNotInitialized,		
	    
	    /// <summary>The device measured incorrectly, measure again</summary>
	    spm_measureFail_InvalidMeasurement,		
	    
	    /// <summary>A device time-out condition was encountered</summary>
	    spm_measureFail_Timeout,				 
	    
	    /// <summary>The device is reporting an error state</summary>
	    spm_measureFail_SpectroInError,			
	    
	    /// <summary>The stage selected is not supported by the device</summary>
	    spm_measureFail_InvalidStage,			
	    
	    /// <summary>The measurement has been aborted</summary>
	    spm_measureFail_Aborted,			
	
	    /// <summary>The measurement has succeeded, but a retry is necessary</summary>
	    spm_measureSuccess_ContinueCurrentStage,
        /// <summary>
        /// Primary values are 0 to 11. spm_measureSuccess_ContinueCurrentStage is 11 because it is
        /// declared last, after the failure codes. The success codes therefore do not form one
        /// contiguous range, and a numeric range test for success will miss it.
        /// </summary>
        Ok = spm_measureSuccess_Completed,
        Success = spm_measureSuccess_Completed,
        Succes = spm_measureSuccess_Completed,
        MeasureOk = spm_measureSuccess_Completed,
        MeasurePass = spm_measureSuccess_Completed,
        MeasureSuccess = spm_measureSuccess_Completed,
        MeasurementSucceeded = spm_measureSuccess_Completed,
        OkReflectance = spm_measureSuccess_Completed,
        /// <summary>
        /// Warning and OkReflectance share 0 with Completed.
        /// </summary>
        Warning = spm_measureSuccess_Completed,
        /// <summary>
        /// Completed-but-needs-calibration (1) is a success value. NeedsCalibration further down is
        /// the failure value 4, so names that differ only by an Ok prefix land on opposite sides.
        /// </summary>
        OkNeedsCalibration = spm_measureSuccess_CompletedCalibrationRequired,
        MeasurePassCalibrate = spm_measureSuccess_CompletedCalibrationRequired,
        MeasurementOkButCalibrationRequired = spm_measureSuccess_CompletedCalibrationRequired,
        OkCalibrateLater = spm_measureSuccess_CompletedCalibrationRequired,
        SuccesCalibrateWarning = spm_measureSuccess_CompletedCalibrationRequired,
        /// <summary>
        /// These eight names, plus MeasureInProgress and MeasurementInProgress at the end, all
        /// equal StartNextStage (2).
        /// </summary>
        SendingInstruction = spm_measureSuccess_StartNextStage,
        InstructionRequred = spm_measureSuccess_StartNextStage,
        ShowInstruction = spm_measureSuccess_StartNextStage,
        PerformingStep = spm_measureSuccess_StartNextStage,
        SecondStage = spm_measureSuccess_StartNextStage,
        Execute = spm_measureSuccess_StartNextStage,
        MeasurePartial = spm_measureSuccess_StartNextStage,
        NotYetFinished = spm_measureSuccess_StartNextStage,
        /// <summary>
        /// MeasureNoCallComplete and Finished equal Ended (3).
        /// </summary>
        End = spm_measure_Ended,
        Finished = spm_measure_Ended,
        MeasurementEnded = spm_measure_Ended,
        MeasureNoCallComplete = spm_measure_Ended,
        NeedsCalibration = spm_measureFail_SpectroRequiresCalibration,
        CalibrationError = spm_measureFail_SpectroRequiresCalibration,
        MeasureInstrumentHasNeedOfCalibration = spm_measureFail_SpectroRequiresCalibration,
        NoCalibration = spm_measureFail_SpectroRequiresCalibration,
        NotCalibrated = spm_measureFail_SpectroRequiresCalibration,
        Failure_InvalidCalibration = spm_measureFail_SpectroRequiresCalibration,
        /// <summary>
        /// NotConnected is the only alias of SpectroNotInitialized (5). Timeout (7) has no alias at
        /// all.
        /// </summary>
        NotConnected = spm_measureFail_SpectroNotInitialized,
        /// <summary>
        /// MeasureRetry and RepetitionRequired are failures here (6). In CalibrateResult,
        /// RepetitionRequired is a success value.
        /// </summary>
        EmptyMeasurement = spm_measureFail_InvalidMeasurement,
        FailNoReflectance = spm_measureFail_InvalidMeasurement,
        Failure_Measurement = spm_measureFail_InvalidMeasurement,
        MeasurementFailed = spm_measureFail_InvalidMeasurement,
        MeasureFail = spm_measureFail_InvalidMeasurement,
        MeasureRetry = spm_measureFail_InvalidMeasurement,
        RepetitionRequired = spm_measureFail_InvalidMeasurement,
        /// <summary>
        /// Communication, system and unknown failures, including NoProceed, map to SpectroInError
        /// (8).
        /// </summary>
        Error = spm_measureFail_SpectroInError,
        ErrorOccurred = spm_measureFail_SpectroInError,
        Failure = spm_measureFail_SpectroInError,
        Failure_General = spm_measureFail_SpectroInError,
        FailProcess = spm_measureFail_SpectroInError,
        InternalError = spm_measureFail_SpectroInError,
        MeasureError = spm_measureFail_SpectroInError,
        MeasureCommunicationsError = spm_measureFail_SpectroInError,
        CommunicationsFailed = spm_measureFail_SpectroInError,
        SpectroDeviceCommunicationFailed = spm_measureFail_SpectroInError,
        SpectroProblem = spm_measureFail_SpectroInError,
        SystemError = spm_measureFail_SpectroInError,
        Unknown = spm_measureFail_SpectroInError,
        NoProceed = spm_measureFail_SpectroInError,
        /// <summary>
        /// InvalidPhase and InvalidOrder map to InvalidStage (9).
        /// </summary>
        FailUnknownStage = spm_measureFail_InvalidStage,
        InvalidPhase = spm_measureFail_InvalidStage,
        InvalidOrder = spm_measureFail_InvalidStage,
        UnknownStageRequested = spm_measureFail_InvalidStage,
        UnknownStep = spm_measureFail_InvalidStage,
        /// <summary>
        /// The abort names map to Aborted (10), which is kept distinct from device error (8).
        /// </summary>
        Abort = spm_measureFail_Aborted,
        Aborted = spm_measureFail_Aborted,
        MeasureAbort = spm_measureFail_Aborted,
        /// <summary>
        /// NotReady is the only alias of ContinueCurrentStage (11).
        /// </summary>
        NotReady = spm_measureSuccess_ContinueCurrentStage,
        MeasureInProgress = spm_measureSuccess_StartNextStage,
        MeasurementInProgress = spm_measureSuccess_StartNextStage,
    }; 
    /// <summary>List of allowed results for calibrate</summary>
    public enum CalibrateResult
    {
        /// <summary>Calibrate resulted into a succeeded state</summary>
	    spm_calibrateSuccess_Completed,				
	
	    /// <summary>Calibrate resulted into a succeeded state, further action is required</summary>
	    spm_calibrateSuccess_StartNextStage,			
	    
	    /// <summary>Last calibration step reached</summary>
	    spm_calibrate_Ended,				
	    
	    /// <summary>Calibration result is not valid because the device was not initialized</summary>
	    spm_calibrateFail_SpectroNotInitialized,		
	    
	    /// <summary>The measurement was found to be invalid</summary>
	    spm_calibrateFail_InvalidMeasurement,		
	    
	    /// <summary>The calibration process timed out</summary>
	    spm_calibrateFail_Timeout,				
	    
	    /// <summary>The device is in error state</summary>
	    spm_calibrateFail_SpectroInError,			
	    
	    /// <summary>The selected calibration stage is not supported by the device</summary>
	    spm_calibrateFail_InvalidStage,
        /// <summary>
        /// Primary values are 0 to 7. CompletedWithSave and SpectroDeviceCalibrated share 0 with
        /// Completed.
        /// </summary>
        Ok = spm_calibrateSuccess_Completed,
        Success = spm_calibrateSuccess_Completed,
        Succes = spm_calibrateSuccess_Completed,
        CalibrateComplete = spm_calibrateSuccess_Completed,
        CalibrateSuccess = spm_calibrateSuccess_Completed,
        Completed = spm_calibrateSuccess_Completed,
        CompletedWithSave = spm_calibrateSuccess_Completed,
        SpectroDeviceCalibrated = spm_calibrateSuccess_Completed,
        /// <summary>
        /// RepetitionRequired maps to StartNextStage (1) here, so a repeat during calibration reads
        /// as progress rather than failure.
        /// </summary>
        SendingInstruction = spm_calibrateSuccess_StartNextStage,
        InstructionRequred = spm_calibrateSuccess_StartNextStage,
        PerformingStep = spm_calibrateSuccess_StartNextStage,
        Execute = spm_calibrateSuccess_StartNextStage,
        SecondStage = spm_calibrateSuccess_StartNextStage,
        CalibrateInProgress = spm_calibrateSuccess_StartNextStage,
        CalibrationInProgress = spm_calibrateSuccess_StartNextStage,
        CalibratePartial = spm_calibrateSuccess_StartNextStage,
        NotYetFinished = spm_calibrateSuccess_StartNextStage,
        RepetitionRequired = spm_calibrateSuccess_StartNextStage,
        /// <summary>
        /// CalibrateUIend and Finished equal Ended (2).
        /// </summary>
        End = spm_calibrate_Ended,
        CalibrationEnded = spm_calibrate_Ended,
        CalibrateUIend = spm_calibrate_Ended,
        Finished = spm_calibrate_Ended,
        /// <summary>
        /// The five not-connected names equal SpectroNotInitialized (3).
        /// </summary>
        NotConnected = spm_calibrateFail_SpectroNotInitialized,
        Failure_NotConnected = spm_calibrateFail_SpectroNotInitialized,
        SpectroNotConnected = spm_calibrateFail_SpectroNotInitialized,
        SpectroDeviceNotInitialized = spm_calibrateFail_SpectroNotInitialized,
        NoDeviceForCalibration = spm_calibrateFail_SpectroNotInitialized,
        /// <summary>
        /// SpectroDeviceNotCalibrated is filed under InvalidMeasurement (4), not under
        /// not-initialized or device error.
        /// </summary>
        CalibrateInvalidWhiteRef = spm_calibrateFail_InvalidMeasurement,
        Failure_MeasurementFailed = spm_calibrateFail_InvalidMeasurement,
        SpectroDeviceNotCalibrated = spm_calibrateFail_InvalidMeasurement,
        /// <summary>
        /// CalibrateResult has no aborted member. Aborted and UserAborted therefore end up as
        /// SpectroInError (6) together with every generic failure. Timeout (5) has no alias.
        /// </summary>
        Error = spm_calibrateFail_SpectroInError,
        Failed = spm_calibrateFail_SpectroInError,
        Failure = spm_calibrateFail_SpectroInError,
        Aborted = spm_calibrateFail_SpectroInError,
        CalibrateCommunicationsError = spm_calibrateFail_SpectroInError,
        CalibrateError = spm_calibrateFail_SpectroInError,
        CalibrateFail = spm_calibrateFail_SpectroInError,
        CalibrateFailed = spm_calibrateFail_SpectroInError,
        CalibrationFailed = spm_calibrateFail_SpectroInError,
        CalibrationFailure = spm_calibrateFail_SpectroInError,
        CommunicationsFailed = spm_calibrateFail_SpectroInError,
        FailedProcess = spm_calibrateFail_SpectroInError,
        Failure_General = spm_calibrateFail_SpectroInError,
        InternalError = spm_calibrateFail_SpectroInError,
        SpectroProblem = spm_calibrateFail_SpectroInError,
        Unknown = spm_calibrateFail_SpectroInError,
        UserAborted = spm_calibrateFail_SpectroInError,
        /// <summary>
        /// NotApplicable, NotImplemented and UsageError map to InvalidStage (7).
        /// </summary>
        NotApplicable = spm_calibrateFail_InvalidStage,
        NotImplemented = spm_calibrateFail_InvalidStage,
        UnknownStage = spm_calibrateFail_InvalidStage,
        UnknownStageRequested = spm_calibrateFail_InvalidStage,
        UsageError = spm_calibrateFail_InvalidStage,			
    };
    /// <summary>List of allowed stages for clearing a device</summary>
    public enum DBClearStage
    {
        /// <summary>Start the data clear</summary>
        spm_dbClearFirst,
        /// <summary>Next step</summary>
        spm_dbClearNext,
        /// <summary>End sequence</summary>
        spm_dbClearEnded,
        /// <summary>
        /// Stages are 0 to 2. Both wait names equal spm_dbClearNext (1), and Cancel equals
        /// spm_dbClearEnded (2).
        /// </summary>
        FirstStage = spm_dbClearFirst,
        Start = spm_dbClearFirst,
        Initialize = spm_dbClearFirst,
        NextStage = spm_dbClearNext,
        FirstWait = spm_dbClearNext,
        SecondWait = spm_dbClearNext,
        Cancel = spm_dbClearEnded,
    };
    /// <summary>List of allowed stages for reset</summary>
    public enum ResetStage
    {
        /// <summary>Start the reset action</summary>
        spm_resetFirst,
        /// <summary>Next step</summary>
        spm_resetNext,
        /// <summary>Last step</summary>
        spm_resetEnded,
        /// <summary>
        /// Stages are 0 to 2. Reset and ResetInstrument start at 0 like First, and End is 2.
        /// </summary>
        FirstStage = spm_resetFirst,
        First = spm_resetFirst,
        Start = spm_resetFirst,
        Initialize = spm_resetFirst,
        Reset = spm_resetFirst,
        ResetInstrument = spm_resetFirst,
        NextStage = spm_resetNext,
        Next = spm_resetNext,
        Continue = spm_resetNext,
        DoNext = spm_resetNext,
        End = spm_resetEnded,
    }; 
    /// <summary>List of allowed stages for measure</summary>
    public enum MeasureStage
    {
        /// <summary>Start a measurement</summary>
        spm_MeasureStart,
        /// <summary>Start a direct measurement</summary>
        spm_MeasureStartDirect,
        /// <summary>Next step</summary>
        spm_MeasureNext,
        /// <summary>End measurement</summary>
        spm_MeasureEnded,
        /// <summary>
        /// Stages are Start 0, StartDirect 1, Next 2 and Ended 3. SecondStage equals Next (2).
        /// </summary>
        FirstStage = spm_MeasureStart,
        Start = spm_MeasureStart,
        NextStage = spm_MeasureStartDirect,
        Direct = spm_MeasureStartDirect,
        SecondStage = spm_MeasureNext,
        Next = spm_MeasureNext,
        End = spm_MeasureEnded,
    }; 
    /// <summary>List of allowed stages for calibrate</summary>
    public enum CalibrationStage
    {
        /// <summary>Start the calibration procedure</summary>
        spm_calibrateFirst,
        /// <summary>Next step</summary>
        spm_calibrateNext,
        /// <summary>End the calibration process</summary>
        spm_calibrateEnded,
        /// <summary>
        /// Stages are 0 to 2. Stage0 is the first stage, while Stage1 and Stage2 both equal Next
        /// (1), so two stage numbers cannot be told apart once converted.
        /// </summary>
        FirstStage = spm_calibrateFirst,
        First = spm_calibrateFirst,
        Begin = spm_calibrateFirst,
        CalibrationFirst = spm_calibrateFirst,
        Start = spm_calibrateFirst,
        StartInstrument = spm_calibrateFirst,
        Initialize = spm_calibrateFirst,
        Stage0 = spm_calibrateFirst,
        NextStage = spm_calibrateNext,
        Next = spm_calibrateNext,
        CalibrationNext = spm_calibrateNext,
        Continue = spm_calibrateNext,
        DoNext = spm_calibrateNext,
        Execute = spm_calibrateNext,
        Calibrate = spm_calibrateNext,
        /// <summary>
        /// Black, the two wait names, MeasureFirst, MeasureNext and SaveResults all equal
        /// spm_calibrateNext (1).
        /// </summary>
        Black = spm_calibrateNext,
        FirstWait = spm_calibrateNext,
        SecondWait = spm_calibrateNext,
        MeasureFirst = spm_calibrateNext,
        MeasureNext = spm_calibrateNext,
        SaveResults = spm_calibrateNext,
        Stage1 = spm_calibrateNext,
        Stage2 = spm_calibrateNext,
        /// <summary>
        /// Cancel and CancelCurrentPhase equal spm_calibrateEnded (2), the same value as Complete
        /// and Finish.
        /// </summary>
        End = spm_calibrateEnded,
        CalibrationEnd = spm_calibrateEnded,
        Cancel = spm_calibrateEnded,
        CancelCurrentPhase = spm_calibrateEnded,
        Complete = spm_calibrateEnded,
        Finish = spm_calibrateEnded,
    };
    }

    /// <summary>
    /// G450 is 0, so default(MeasurementDeviceGeometry) is G450, not Unknown (2).
    /// </summary>
    public enum MeasurementDeviceGeometry
    {
        G450,
        GD8,
        Unknown,
        /// <summary>
        /// D0_45 and d0_45 differ only in case and both equal G450 (0), so case-insensitive parsing
        /// of either gives the same value. d45_0 and Geometry_45_0 are also 0.
        /// </summary>
        D0_45 = G450,
        d0_45 = G450,
        d45_0 = G450,
        Geometry_45_0 = G450,
        Xz0_45xc = G450,
        /// <summary>
        /// Every sphere and diffuse name equals GD8 (1).
        /// </summary>
        D8 = GD8,
        Di8 = GD8,
        Di8degrees = GD8,
        SPHERE_8degrees_DIF = GD8,
        Sphere8Diffuse = GD8,
        Spheric = GD8,
        Xdiffuse_8observer = GD8,
        /// <summary>
        /// Default and undefined both equal Unknown (2).
        /// </summary>
        Default = Unknown,
        undefined = Unknown,
    }
  
    #endregion

    #region Events
    /// <summary>Delegate to handle the event that is raised when the release of a device has ended</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh released event args that need to be passed when raising an released event</param>
    public delegate void DeviceReleasedEventHandler(object sender, IDeviceEventArgs e);
    /// <summary>
    /// Unlike the other handlers, this one passes IStateChangedEventArgs. Both device interfaces
    /// below raise StateChanged with it.
    /// </summary>
    public delegate void StateChangedEventHandler(object sender, IStateChangedEventArgs e);

    /// <summary>Delegate to handle the event that is raised when an action is aborted</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh aborted event args that need to be passed when raising an aborted event</param>
    public delegate void AbortedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle the event that is raised when a device selection has taken place</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh selected event args that need to be passed when raising an selected event</param>
    public delegate void DeviceSelectedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle the event that is raised when a search has finished</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh search finished event args that need to be passed when raising an search finished event</param>
    public delegate void SearchFinishedEventHandler(object sender, IDeviceEventArgs e);

    #region Measurement
    /// <summary>
    /// Delegate to handle the last step of the measurement is initiated
    /// </summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh measurement ended event args that need to be passed when raising an correct event</param>
    public delegate void MeasurementFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>
    ///  Delegate to handle an in between step when in initiated measurement
    /// </summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh measurement step finished event args that need to be passed when raising an correct event</param>
    public delegate void MeasurementStepFinishedEventHandler(object sender, IDeviceEventArgs e);
    #endregion

    #region Calibration
    /// <summary>
    /// Delegate to handle the last step of the calibration is initiated
    /// </summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh calibration ended event args that need to be passed when raising an correct event</param>
    public delegate void CalibrationFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle an in between step when in initiated calibration</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh calibration step finished event args that need to be passed when raising an correct event</param>
    public delegate void CalibrationStepFinishedEventHandler(object sender, IDeviceEventArgs e);
    #endregion

    #region Reset
    /// <summary>Delegate to handle the last step of the Reset is initiated</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh reset ended event args that need to be passed when raising an correct event</param>
    public delegate void ResetFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle an in between step when in initiated Reset</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh reset step finished event args that need to be passed when raising an correct event</param>
    public delegate void ResetStepFinishedEventHandler(object sender, IDeviceEventArgs e);
    #endregion

    #region Clear
    /// <summary>Delegate to handle the last step of the data clear is initiated</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh clearing ended event args that need to be passed when raising an correct event</param>
    public delegate void DBClearFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle an in between step when in initiated data clear</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh clear step finished event args that need to be passed when raising an correct event</param>
    public delegate void DBClearStepFinishedEventHandler(object sender, IDeviceEventArgs e);
    #endregion

    #region Film applicator
    /// <summary>Delegate to handle the last step of initializing the film applicator</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh initialize device state event args that need to be passed when raising an correct event</param>
    public delegate void HardwareIntitializationFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle an in between step when in initiating the film applicator</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh initialize device state step finished event args that need to be passed when raising an correct event</param>
    public delegate void HardwareIntitializationStepFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle the last step in running the device</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh run finished event args that need to be passed when raising an correct event</param>
    public delegate void DeviceRunFinishedEventHandler(object sender, IDeviceEventArgs e);

    /// <summary>Delegate to handle an in between step when in initiated running the device</summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">Fresh run step finished event args that need to be passed when raising an correct event</param>
    public delegate void DeviceRunStepFinishedEventHandler(object sender, IDeviceEventArgs e);
    #endregion
    #endregion

    #region Scale Specific
    /// <summary>
    /// MettlerToledoSICS is the only real value (0). MettlerToledo is an alias, so both names
    /// select the same scale type.
    /// </summary>
    public enum ScaleTypes
    {
        MettlerToledoSICS,
        MettlerToledo = MettlerToledoSICS,
    }

    /// <summary>List of states a scale can report</summary>
    public enum ScaleState
    {
        /// <summary>The reading is stable</summary>
        Okay,
        /// <summary>The reading is not stable</summary>
        Unstable,
        /// <summary>The scale is overloaded</summary>
        OverLoaded,
        /// <summary>The scale is underloaded</summary>
        UnderLoaded,
        /// <summary>
        /// Stable is an alias of Okay (0), and default(ScaleState) is Okay, so an unset state reads
        /// as a stable reading.
        /// </summary>
        Stable = Okay,
        Overload = OverLoaded,
        Underload = UnderLoaded,
    }

    /// <summary>List of weight units a scale can report</summary>
    public enum WeightUnits
    {
        /// <summary>
        /// NoUnit is 0, so default(WeightUnits) is NoUnit. The short symbols follow in order, from
        /// unknownUnit 1 to msg 12.
        /// </summary>
        NoUnit,
        unknownUnit,
        g,
        mg,
        kg,
        lb,
        oz,
        ozt,
        GN,
        dwt,
        ct,
        mo,
        msg,
        /// <summary>
        /// The names from 100 on are separate values, not aliases. carat (102) never equals ct
        /// (10), ounce (107) never equals oz (6), and Unknown (100) never equals unknownUnit (1).
        /// Code that checks one spelling does not match the other.
        /// </summary>
        Unknown = 100,
        Invalid = 101,
        carat = 102,
        ozTroy = 103,
        grain = 104,
        pound = 105,
        pennyweight = 106,
        ounce = 107,
    }

    public interface IScaleDevice
    {
        /// <summary>Query if the selected device is operational, or is initialized</summary>
        bool ScaleOperational { get; }

        /// <summary>Initialize the device, a device should only be used if it is first initialized</summary>
        /// <param name="logger">A logger object to send log data to</param>
        /// <returns>True if the device has been initialized succesfully</returns>
        bool InitScale(IDeviceLogger logger);       
        /// <summary>Initiate a tar on the device</summary>
        /// <returns>True if the device correctly tared</returns>
        bool TarScale();        
        /// <summary>Get a scale reading from the scale device</summary>
        /// <returns>A scale reading object containing the results</returns>
        IScaleReading GetScaleReading();        
    }
    #endregion

    /// <summary>
    /// Values here are g 0, mg 1 and kg 2, while in WeightUnits g is 2, mg 3 and kg 4. Converting
    /// between the two enums by integer cast changes the unit, so map them by name.
    /// </summary>
    public enum ConvertToWeightUnits
    {
        g,
        mg,
        kg,
    }

    /// <summary>Tools available to the device drivers</summary>
    public interface ITools
    {
        /// <summary>Gets the calculator used for color calculations</summary>
        ISimpleCalculator Calculator { get; }
    }

    #region Spectro Specific

    /// <summary>Interface to the spectrophotometer driver</summary>
    public interface ISpectroDevice
    {
        /// <summary>Get the features of the selected device</summary>
        ISpectroFeatures Features { get; }
        /// <summary>Assign a connection device to the device, this parameter is OPTIONAL, only use this parameter if you want to
        /// operate in demo mode, this should be assigned before the call to SpectroSelect!
        /// </summary>
        Communications.IConnectionDevice InjectedDevice { set; }
        /// <summary>Helper to get at the Instruction properties.</summary>
        IInstructionInfo Instruction { get; }
        /// <summary>Get the firmware version of the device</summary>
        string SpectroFirmware { get; }
        /// <summary>Get the current message of the device</summary>
        IMessageInfo SpectroMessage { get; }
        /// <summary>Get the name of the device</summary>
        string SpectroName { get; }
        /// <summary>Get the serial number of the device</summary>
        string SpectroSerialNumber { get; }

        /// <summary>
        /// Each multi-step operation pairs a Start call and a Next...Step call with a StepFinished
        /// event for the in-between steps and a Finished event for the last one. Aborted covers an
        /// initiated action that was aborted.
        /// </summary>
        event AbortedEventHandler Aborted;
        event CalibrationFinishedEventHandler CalibrationFinished;
        event CalibrationStepFinishedEventHandler CalibrationStepFinished;
        event DBClearFinishedEventHandler DBClearFinished;
        event DBClearStepFinishedEventHandler DBClearStepFinished;
        event MeasurementFinishedEventHandler MeasurementFinished;
        event MeasurementStepFinishedEventHandler MeasurementStepFinished;
        event ResetFinishedEventHandler ResetFinished;
        event ResetStepFinishedEventHandler ResetStepFinished;
        event DeviceReleasedEventHandler SpectroReleased;
        event DeviceSelectedEventHandler SpectroSelected;
        event StateChangedEventHandler StateChanged;

        /// <summary>Abort an initiated action on the device</summary>
        void Abort();
        /// <summary>Gets the calibration data of the sensor</summary>
        Dictionary<string, string> GetCalibrationData();
        /// <summary>Gets the measurement result of the last measurement</summary>
        /// <returns>An object containing all measurement relevant information</returns>
        ISpectroMeasurementData GetMeasurement();
        /// <summary>Gets the measurement with the specified Id if it exitst</summary>
        /// <param name="measurementId">The Id of the requested measurement</param> 
        /// <returns>An object containing all measurement relevant information</returns>
        ISpectroMeasurementData GetMeasurementById(string measurementId);        
        /// <summary>Query if the selected device only support CIE-Lab measurement output</summary>
        /// <returns>True if the current device supports CIE-Lab measurement output only, otherwise the current device supports measurement output in reflections and CIE-Lab</returns>
        bool OnlyLabMeasured();        
        /// <summary>Get the current measurement order Id's of the Spectrophotometer</summary>
        /// <returns>An array containing all Id's of the measurements available within the device</returns>
        string[] SpectroStoredMeasurementIDs();
        /// <summary>Next clear data step</summary>
        void SpectroNextDBClearStep();
        /// <summary>Next calibration step</summary>
        void SpectroNextCalibrationStep();
        /// <summary>Next measurement step</summary>
        void SpectroNextMeasurementStep();
        /// <summary>Next reset step</summary>
        void SpectroNextResetStep();
        /// <summary>Release the device</summary>
        void SpectroRelease();
        /// <summary>Check if the sensor requires calibration</summary>
        /// <returns>True if the selected device is first in need of a calibration</returns>
        bool SpectroRequiresCalibration();
        /// <summary>Select the device</summary>
        /// <param name="logPath">The path to write the log file to</param>
        void SpectroSelect(string logPath);
        /// <summary>Start the a measurement on the device</summary>
        void SpectroStartMeasurement();
        /// <summary>Performs a direct measurement on the device</summary>
        void SpectroStartMeasurementDirect();
        /// <summary>Performs a reset on the device</summary>
        void SpectroStartReset();
        /// <summary>Start a calibration on the device</summary>
        void SpectroStartCalibration();
        /// <summary>Start cleaning the data on the device</summary>
        void SpectroStartDBClear();
    }
    #endregion

    #region Film applicator Specific

    /// <summary>Interface to the film applicator device</summary>
    public interface IFilmApplicatorDevice
    {
	    /// <summary>Get the connection devices supported by the current device.</summary>
	    IList<ParameterEnumerations.ConnectionDeviceClasses> CurrentDeviceSupportedConnectionDevices  { get;}	
        /// <summary>Get the features of the current device.</summary>
        IFilmApplicatorFeatures CurrentDeviceFeatures { get; }
	    /// <summary>Assign a connection device to the IDevice, this parameter is OPTIONAL, only use this parameter if you want to
        /// operate in demo mode, this should be assigned before the call to DeviceSelect!
        /// </summary>
        Communications.IConnectionDevice InjectedConnectionDevice { set;}
        /// <summary>Helper to get at the Instruction properties.</summary>
        IInstructionInfo Instruction { get;}
	    /// <summary>Get the firmware version of the device</summary>
        string CurrentDeviceFirmware { get;}							
	    /// <summary>Get the name of the current device</summary>
        string CurrentDeviceName { get;}								
	    /// <summary>Get the serial number of the current device</summary>
        string CurrentDeviceSerialNumber { get;}						

        /// <summary>
        /// Same pairing as the spectro interface. DeviceStartHardwareInitialization and
        /// DeviceNextHardwareInitializationStep go with InitializeStepFinished and
        /// InitializeFinished. DeviceStartRun and DeviceNextRunStep go with RunStepFinished and
        /// RunFinished.
        /// </summary>
        event AbortedEventHandler Aborted;
        event HardwareIntitializationFinishedEventHandler InitializeFinished;
        event HardwareIntitializationStepFinishedEventHandler InitializeStepFinished;
        event DeviceRunFinishedEventHandler RunFinished;
        event DeviceRunStepFinishedEventHandler RunStepFinished;
        event DeviceReleasedEventHandler DeviceReleased;
        event DeviceSelectedEventHandler DeviceSelected;
        event StateChangedEventHandler StateChanged;

        /// <summary>Abort an initiated action on the device</summary>
        void Abort();
        /// <summary>Get the current device status</summary>
        IFilmApplicatorStatus GetDeviceStatus();
	    /// <summary>Let the device go to the next step in running the device</summary>
	    void DeviceNextRunStep();
        /// <summary>Release the device</summary>
        void DeviceRelease();
	    /// <summary>Check if selected device requires initialization</summary>
	    bool DeviceRequiresInitialization();
	    /// <summary>Select the device that's to be used</summary>
        void DeviceSelect(string logPath);
        /// <summary>Start initializing the hardware of the device</summary>
	    void DeviceStartHardwareInitialization();
        /// <summary>Let the device go to the next step in initializing the hardware</summary>
        void DeviceNextHardwareInitializationStep();
        /// <summary>Start a new device run</summary>
	    void DeviceStartRun();							// spm_DeviceStartRun
        /// <summary>Instruct the device to move to a new position</summary>
	    FilmApplicators.Interfacing.IFilmApplicatorCommandResult DeviceSetPosition(int newPosition, bool manually);		// spm_DeviceSetPosition
        /// <summary>Instruct the device to turn on or off the clamp</summary>
        FilmApplicators.Interfacing.IFilmApplicatorCommandResult DeviceSetClamp(FilmApplicators.Interfacing.Enumerations.ClampStates newState);		// spm_DeviceSetClamp
        /// <summary>Instruct the device to turn on or off the vacuum pump</summary>
	    FilmApplicators.Interfacing.IFilmApplicatorCommandResult DeviceSetVacuumPump(FilmApplicators.Interfacing.Enumerations.OperationalStates newState);	// spm_DeviceSetVacuumPump
        /// <summary>Instruct the device to turn on or off the vacuum valve</summary>
	    FilmApplicators.Interfacing.IFilmApplicatorCommandResult DeviceSetVacuumValve(FilmApplicators.Interfacing.Enumerations.OperationalStates newState);	// spm_DeviceSetVacuumValve
        /// <summary>Instruct the device to set a new temperature for the heated bed</summary>
	    FilmApplicators.Interfacing.IFilmApplicatorCommandResult DeviceSeHeatedBedTemperature(double newTemperature);	// spm_DeviceSeHeatedBedTemperature
        /// <summary>Query the device about is operational state</summary>
	    Enumerations.DeviceOperationalStates DeviceOperationalState(bool full);
    }
    #endregion
}
