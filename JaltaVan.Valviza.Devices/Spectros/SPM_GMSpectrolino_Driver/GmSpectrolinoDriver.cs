/*
 * Drives a serial-port spectrophotometer through a text protocol in which each command starts with
 * "; " and a numeric code, and each answer starts with ": " and a code. Initialize calls DoInit
 * over one port or every detected port. DoInit connects, trying several baud rates and then moving
 * the device to 57600. It checks the reported device name, reads the serial number and firmware,
 * resets status and asks for the white-calibration state. Calibration and measurement each take
 * two calls: the first sets a stage field and instruction text, and the next call does the device
 * work only when that stage matches. Every exchange goes through ExecuteCommand, which retries and
 * leaves the stripped reply in _lastSpectroResponse and any error in _lastSpectroError, so later
 * parsing depends on the order of calls.
 */
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Logging;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMSpectrolino_Driver
{
    /// <summary>
    /// Implements ISpectroDriver on the base driver, reading and writing its shared fields: _myCom,
    /// _logEntries, _spectroParameters, the instruction and stage fields, and the last-response and
    /// last-error strings.
    /// </summary>
    internal class GmSpectrolinoDriver : SPM_Gretachmacbeth_Driver, ISpectroDriver
    {
        #region Constant

        /// <summary>
        /// Argument constants start with a space so they can be appended directly to a command, for
        /// example COMMAND_RESETSTATUSDOWNLOAD + STATUSMODETYPE_INITALL gives "; 90 1 4 0".
        /// </summary>
        private const string ACTUALFILTERTYPE_NOFILTER = " 1";
        private const string ACTUALFILTERTYPE_POLFILTER = " 2";
        private const string CONTROLTYPE_SETBAUD9600 = " 39";
        private const string CONTROLTYPE_SETBAUD19200 = " 40";
        private const string CONTROLTYPE_SETBAUD28800 = " 152";
        private const string CONTROLTYPE_SETBAUD57600 = " 153";
        private const string CONTROLTYPE_REMISSIONMEAS = " 155";
        private const string CTYPE_LAB = " 1";
        /// <summary>
        /// Space-separated decimal byte values that DoInit looks for at index 0 of the device-data
        /// answer and removes, so that the device-number token comes first in the reply.
        /// </summary>
        private const string DEVICENAMETYPE = " 83 112 101 99 116 114 111 108 105 110 111 32 56 109 109 0 0 0";
        private const string DEVICENAMETYPE8 = " 83 112 101 99 116 114 111 108 105 110 111 0 0 0 0 0 0 0";
        /// <summary>
        /// Only these two names are accepted when they are compared with the text decoded from the
        /// first bytes of the device-data answer.
        /// </summary>
        private const string DEVNAME_SPECTROLINO = "Spectrolino";
        private const string DEVNAME_SPECTROLINO8 = "Spectrolino 8mm";
        /// <summary>
        /// After the name bytes are removed, the reply must start with one of these tokens; DoInit
        /// then drops its first three characters.
        /// </summary>
        private const string DEVICENUMBERTYPE_SPECTROLINO = " 32";
        private const string DEVICENUMBERTYPE_SPECTROLINO8 = " 33";
        private const string DSTDTYPE_DINNB = " 3";
        private const string ERRORTYPE_WHITEMEASOK = " 19";
        private const string ILLUMTYPE_ILLUMINANTD65 = " 2";
        private const string MEASUREMENTMODETYPE_WHITECALWITHWARN = " 7";
        private const string OBSERVERTYPE_TENDEG = " 1";
        private const string OUTPUTSETTYPE_CMETRY1SET = " 2";
        private const string OUTPUTCMETRY1SET_LAB = " 2";
        private const string REFVALIDTYPE_TRUE = " 1";
        private const string REMOTEERRORSET_NOERROR = " 0";
        private const string REMOTEERRORSET_NOVALIDWHITE = " 512";
        private const string SPECTYPE_RS = " 0";
        private const string STATUSMODETYPE_INITALL = " 0";
        private const string STATUSMODETYPE_INITWITHOUTREMOTE = " 5";
        private const string WBASETYPE_ABS = " 1";
        /// <summary>
        /// Appended as raw byte values to the calibration-status log entries written by
        /// GetCalibrationsState.
        /// </summary>
        private const string NAME18TYPE_WHITE_50036 = " 87 72 73 84 69 32 53 48 48 51 54 0 0 0 0 0 0 0";
        /// <summary>
        /// Answer codes are matched with StartsWith against the cleaned reply, and
        /// ExecuteCommandInternal removes the matched code from the reply text.
        /// </summary>
        private const string COMMAND_PARAMETERREQUEST = "; 0";
        private const string ANSWER_PARAMETERANSWER = ": 11";
        private const string COMMAND_PARAMETERDOWNLOAD = "; 22";
        /// <summary>
        /// A download command succeeds only when the answer is ": 31 0"; any other value after ":
        /// 31" is kept as the error code.
        /// </summary>
        private const string ANSWER_DOWNLOADERROR = ": 31";
        private const string ANSWER_EXECERROR = ": 37";
        private const string COMMAND_EXECREFMEASUREMENT = "; 34 9";
        private const string COMMAND_MEASCONTROLDOWNLOAD = "; 77";
        private const string COMMAND_RESETSTATUSDOWNLOAD = "; 90 1 4";
        private const string COMMAND_SETMEASUREMENTOUTPUT = "; 177";
        private const string COMMAND_DEVICEDATAREQUEST = "; 181";
        private const string ANSWER_DEVICEDATAANSWER = ": 182";
        private const string COMMAND_SPECPARAMETERREQUEST = "; 184 9";
        private const string ANSWER_SPECPARAMETERANSWER = ": 185 9";
        private const string ANSWER_SPECPARAMETERANSWER_2 = " 2";
        private const string COMMAND_CPARAMETERREQUEST = "; 186 9";
        private const string ANSWER_CPARAMETERANSWER = ": 187 9";
        private const string ANSWER_CPARAMETERANSWER_2 = " 2";

        /// <summary>
        /// MeasureNext retries a rejected reflection read this many extra times, with a one-second
        /// pause before each retry, so ExtractReflectionData runs at most 21 times.
        /// </summary>
        private const int MaxNumberOfExtractReflectionsAttempts = 20;
        /// <summary>
        /// Each ExecuteCommand makes up to 15 write-and-read attempts; with a 500 ms wait that adds
        /// up to at least 7.5 seconds of sleeping before it reports failure.
        /// </summary>
        private const int MaxNumberOfExecuteCommandAttempts = 15;

        #endregion

        #region Spectro Driver Implementation

        /// <summary>
        ///   Gets calibration items from the calibration status data.
        /// </summary>
        /// <value>
        ///   The calibration status data.
        /// </value>
        public Dictionary<string, string> CalibrationStatusData => null;

        /// <summary>
        ///   Empties the color database of the device
        /// </summary>
        /// <param name="stage">DBClearStage.Start or DBClearStage.Progress</param>
        public DBClearResult DBClear(DBClearStage stage)
        {
            // Clearing the color database is not supported, so both stages report failure without
            // talking to the device.
            return DBClearResult.DBClearFailed;
        }

        /// <summary>
        ///   Resets the device to factory settings.
        /// </summary>
        /// <param name="stage">ResetStage.Start or ResetStage.Progress</param>
        public ResetResult Reset(ResetStage stage)
        {
            // Reset needs a link that is already open; it does not connect by itself.
            if (!SpectroConnected())
            {
                _logEntries.Add(new LogErrorEntry("RESET", "FAILED", "Spectro not initialized"));
                DumpLog();
                return ResetResult.ResetNotInitialized;
            }
            _abortNow = false;
            _logEntries.Add(new LogVerboseEntry("RESET", "START", "Sending Reset command"));
            // The expected response is null, so any reply that can be read counts as success; the
            // command fails only when all 15 reads throw.
            if (ExecuteCommand(COMMAND_RESETSTATUSDOWNLOAD + STATUSMODETYPE_INITALL, null))
            {
                _logEntries.Add(new LogVerboseEntry("RESET", "CONTINUE", "Reconnecting to spectro"));
                // After the reset the link is dropped, and after two seconds Initialize rebuilds
                // it from scratch. With AutoDetectPort set, that can include scanning every port
                // again.
                _myCom.Disconnect();
                Thread.Sleep(2000);
                // The InitResult is mapped to a reset result: calibrated success, uncalibrated
                // success, or failure for any other value.
                InitResult result = Initialize();
                if (result == InitResult.InitSuccessAndCalibrated)
                {
                    _logEntries.Add(new LogInfoEntry("RESET", "ENDED", "Spectro successfully reset"));
                    DumpLog();
                    return ResetResult.ResetSuccess;
                }
                else if (result == InitResult.InitSuccess)
                {
                    _logEntries.Add(new LogInfoEntry("RESET", "ENDED", "Spectro successfully reset, requires calibration"));
                    DumpLog();
                    return ResetResult.ResetSuccessNotCalibrated;
                }
                else
                {
                    _logEntries.Add(new LogErrorEntry("RESET", "ENDED", "Spectro reset failed"));
                    DumpLog();
                    return ResetResult.ResetFailed;
                }
            }
            else
            {
                // On failure the last raw reply is logged, which is the only clue to why the reset
                // command was not accepted.
                _logEntries.Add(new LogErrorEntry("RESET", "ENDED-lastResponse", _lastSpectroResponse));
                DumpLog();
                return ResetResult.ResetFailed;
            }
        }

        /// <summary>
        ///   Gets the available measurement labels
        /// </summary>
        public string[] MeasurementIdentifications()
        {
            // The device offers no named measurements, so callers get an empty array rather than
            // null.
            return new string[0];
        }

        /// <summary>
        ///   Runs the different stages of the calibration procedure
        /// </summary>
        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            // The end stage is handled before the connection check, so the calibration UI can
            // always be closed, even when the device has gone away.
            if (stage == CalibrationStage.CalibrationEnd)
            {
                return CalibrateEnd();
            }
            if (!SpectroConnected())
            {
                return CalibrateResult.CalibrateFailed;
            }
            // ClearState runs before every connected stage, so state left from an earlier call
            // does not carry into this one.
            ClearState();
            if (stage == CalibrationStage.CalibrationFirst)
            {
                // The abort flag is cleared only when a new calibration starts, not on the
                // follow-up call.
                _abortNow = false;
                return CalibrateFirst();
            }
            if (stage == CalibrationStage.CalibrationNext)
            {
                return CalibrateNext();
            }
            // Any stage value not handled above is reported as having no device to calibrate.
            return CalibrateResult.NoDeviceForCalibration;
        }

        /// <summary>
        ///   Gets the available measurements
        ///   Only one for GMSpectrolino
        /// </summary>
        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // Builds the result from the last reflection string and the last Lab string, each
            // split on spaces. If no measurement has been stored yet, both arrays are passed as
            // null.
            if (_lastMeasurementData != null)
            {
                return new MeasurementData(_lastMeasurementData.Split(' '), _lastLab65_10.Split(' '));
            }
            return new MeasurementData(null, null);
        }

        /// <summary>
        ///   Gets the requested measurement
        ///   Only one for GMSpectrolino
        /// </summary>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is ignored, and so is the name in the overload it calls, because only one
            // measurement is kept.
            return Measurement("");
        }

        /// <summary>
        ///   Gets the features
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                // The flags are passed by position; their meaning is set by the SpectroFeatures
                // constructor.
                return new SpectroFeatures(false, true, true, false, false, true, true, false);
            }
        }

        #endregion

        #region Constructor

        internal GmSpectrolinoDriver()
        {
            // The resource manager is needed before any SetErrorText or SetInstructionText call
            // can look up message keys.
            LoadMessages();
        }

        /// <summary>
        ///   Initialises the GretagMacbeth Spectrolino.
        /// </summary>
        protected override InitResult Initialize()
        {
            // In auto-detect mode each port gets up to ConnectionTrials DoInit calls. The inner
            // loop stops early on success, not-connected or outright failure, so retries repeat
            // only after InitCommunicationFailed. The outer loop stops at the first port that
            // reports a success. For example, with 3 trials, if COM1 fails communication three
            // times and COM2 returns InitSuccess, the search ends at COM2.
            ClearState();
            // If there are no ports or ConnectionTrials is zero, DoInit never runs and this
            // default is returned.
            var returnResult = InitResult.InitDeviceNotConnected;
            if (_spectroParameters.AutoDetectPort)
            {
                foreach (var serialPortDescription in SerialPorts.Ports)
                {
                    for (int i = 0; i < _spectroParameters.ConnectionTrials; ++i)
                    {
                        // Only the port number is stored; ConnectComport adds the "COM" prefix.
                        _spectroParameters.ConnectionDeviceId = serialPortDescription.Number.ToString();
                        returnResult = DoInit();
                        if (returnResult == InitResult.InitSuccessAndCalibrated ||
                            returnResult == InitResult.InitSuccess ||
                            returnResult == InitResult.InitDeviceNotConnected ||
                            returnResult == InitResult.InitFail)
                        {
                            break;
                        }
                    }
                    if (returnResult == InitResult.InitSuccessAndCalibrated)
                    {
                        break;
                    }
                    if (returnResult == InitResult.InitSuccess)
                    {
                        break;
                    }
                }
            }
            else
            {
                // With a fixed port every non-success result is retried, up to ConnectionTrials
                // times.
                for (int i = 0; i < _spectroParameters.ConnectionTrials; ++i)
                {
                    returnResult = DoInit();
                    if (returnResult == InitResult.InitSuccessAndCalibrated || returnResult == InitResult.InitSuccess)
                    {
                        break;
                    }
                }
            }
            DumpLog();
            return returnResult;
        }

        /// <summary>
        /// Performs one connection and identification attempt. Any exception inside it, including
        /// failed number conversions while parsing the reply, ends in InitFail with the link
        /// dropped.
        /// </summary>
        private InitResult DoInit()
        {
            try
            {
                // An open link is reused, so repeated attempts do not go through the baud-rate
                // search again.
                if (_myCom == null || !_myCom.Connected)
                {
                    Connect();
                }
                // Connect can return with the link still closed after every baud rate failed, so
                // the state is checked again here.
                if (_myCom.Connected)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", COMMAND_DEVICEDATAREQUEST));
                    if (!ExecuteCommand(COMMAND_DEVICEDATAREQUEST, ANSWER_DEVICEDATAANSWER))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.InitCommunicationFailed;
                    }
                    // The trimmed reply is split into tokens, and up to 18 of them from index 0
                    // are decoded as ASCII, stopping at the first zero byte.
                    string spectroType = GetStringFromAsciiArray(_lastSpectroResponse.Trim().Split(' '), 0, 0, 18);
                    bool isSpectroSupported = false;
                    // Only the two known names are accepted; an empty name also counts as
                    // unsupported.
                    if (!string.IsNullOrEmpty(spectroType))
                    {
                        switch (spectroType)
                        {
                            case DEVNAME_SPECTROLINO:
                            case DEVNAME_SPECTROLINO8:
                                isSpectroSupported = true;
                                break;
                        }
                    }
                    if (!isSpectroSupported)
                    {
                        _myCom.Disconnect();
                        _logEntries.Add(new LogErrorEntry("INIT", "IDENTITY",
                            $"Spectrotype {spectroType} does not match expected spectro: {_spectroParameters.SpectroType}"));
                        DumpLog();
                        return InitResult.InitFail;
                    }
                    // A supported but different type replaces the configured type at runtime
                    // instead of failing.
                    if (spectroType != _spectroParameters.SpectroType)
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "IDENTITY", $"Spectrotype {spectroType} found does not match configured spectro: {_spectroParameters.SpectroType}. Runtime config will be updated."));
                        // Update runtime configuration with retrieved gm spectro type
                        _spectroParameters.SpectroType = spectroType;
                        DumpLog();
                    }

                    // The name-byte prefix is removed only when it sits at index 0. Replace
                    // removes every occurrence of that text.
                    if (_lastSpectroResponse.IndexOf(DEVICENAMETYPE, StringComparison.Ordinal) == 0)
                        _lastSpectroResponse = _lastSpectroResponse.Replace(DEVICENAMETYPE, "");

                    else if (_lastSpectroResponse.IndexOf(DEVICENAMETYPE8, StringComparison.Ordinal) == 0)
                        _lastSpectroResponse = _lastSpectroResponse.Replace(DEVICENAMETYPE8, "");

                    // The device-number token must now lead the reply, otherwise the device is not
                    // accepted.
                    if (!_lastSpectroResponse.StartsWith(DEVICENUMBERTYPE_SPECTROLINO8) &&
                        !_lastSpectroResponse.StartsWith(DEVICENUMBERTYPE_SPECTROLINO))
                    {
                        _myCom.Disconnect();
                        return InitResult.InitFail;
                    }
                    // Substring(3) drops the three-character device-number token, such as " 32".
                    // In the remaining tokens, index 8 is the low part and index 9 the high part
                    // of the serial number. For example, 1234 and 2 give 1234 + 2 × 65536 =
                    // 132306.
                    _lastSpectroResponse = _lastSpectroResponse.Substring(3);
                    string[] array = _lastSpectroResponse.Trim().Split(' ');
                    _serialNumber = (Convert.ToInt32(array[8]) + Convert.ToInt32(array[9])*65536).ToString();
                    _spectroParameters.SpectroSerialNumber = _serialNumber;
                    // The firmware text is decoded from up to 12 tokens starting at index 10,
                    // stopping at a zero byte.
                    _firmware = GetStringFromAsciiArray(_lastSpectroResponse.Trim().Split(' '), 10, 0, 12);
                    // Sends "; 90 1 4 5" and requires ": 31 0" before the calibration state is
                    // queried.
                    if (!ExecuteCommand(COMMAND_RESETSTATUSDOWNLOAD + STATUSMODETYPE_INITWITHOUTREMOTE, ANSWER_DOWNLOADERROR + " 0"))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.InitCommunicationFailed;
                    }
                    // The white-calibration state decides between the calibrated and the
                    // uncalibrated success result.
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        return InitResult.InitSuccessAndCalibrated;
                    }
                    _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized, requires calibration"));
                    return InitResult.InitSuccess;
                }
                // Reached when Connect ran but no baud rate produced a working link.
                SetErrorText("NotConnected");
                _myCom.Disconnect();
                return InitResult.InitDeviceNotConnected;
            }
            catch (Exception e)
            {
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", e);
                // Keeps the inner exception message too, because a failure to open the port often
                // carries its detail there.
                _lastError = $"{e.Message}. Inner exception : {e.InnerException?.Message}";
                _myCom.Disconnect();
                return InitResult.InitFail;
            }
        }

        /// <summary>
        /// Converts decimal tokens, starting at startIndex, into ASCII text until stopByte is found
        /// or maxLength bytes have been read. For example, tokens "65 66 0" with stop byte 0 give
        /// "AB".
        /// </summary>
        private string GetStringFromAsciiArray(string[] array, int startIndex, byte stopByte, int maxLength)
        {
            try
            {
                // A reply made only of empty or blank tokens gives an empty string without any
                // conversion.
                if (string.IsNullOrWhiteSpace(string.Join(string.Empty, array)))
                {
                    return string.Empty;
                }
                var enc = new System.Text.ASCIIEncoding();
                var byteArray = new byte[maxLength];
                int i = 0;
                for (; i < maxLength; i++)
                {
                    // Convert.ToByte throws on non-numeric tokens or values above 255. Those
                    // exceptions are not caught here and reach the caller.
                    var value = Convert.ToByte(array[startIndex + i]);
                    if (value == stopByte)
                    {
                        break;
                    }
                    byteArray[i] = value;
                }

                return enc.GetString(byteArray, 0, i);
            }
            catch (IndexOutOfRangeException ex)
            {
                LogException("GetStringFromAsciiArray", "GetStringFromAsciiArray",
                    $"Conversion failed of array with content : [{string.Join(",",array)}]", ex);
            }
            return string.Empty;
        }

        /// <summary>
        ///   Initialises the measurement.
        ///   When this function is called the instrument is in floating white and the user has read the instructions.
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            // Each of the three setup downloads must be answered with ": 31 0"; the first failure
            // stops the measurement.
            if (!ExecuteCommand(COMMAND_RESETSTATUSDOWNLOAD + STATUSMODETYPE_INITWITHOUTREMOTE, ANSWER_DOWNLOADERROR + " 0"))
            {
                SetErrorText(_lastSpectroError);
                return MeasureResult.MeasureFail;
            }
            // The same fixed parameter download is sent before the white reference in
            // CalibrateNext.
            if (!ExecuteCommand($"{COMMAND_PARAMETERDOWNLOAD} 3 1 2 1", ANSWER_DOWNLOADERROR + " 0"))
            {
                SetErrorText(_lastSpectroError);
                return MeasureResult.MeasureFail;
            }
            // Sends "; 177 2 2", built from the constants named for colorimetric Lab output,
            // before anything is measured.
            if (!ExecuteCommand(COMMAND_SETMEASUREMENTOUTPUT + OUTPUTSETTYPE_CMETRY1SET + OUTPUTCMETRY1SET_LAB,
                ANSWER_DOWNLOADERROR + " 0"))
            {
                SetErrorText(_lastSpectroError);
                return MeasureResult.MeasureFail;
            }
            // Stage 1 arms MeasureNext. MeasurePartial tells the caller to show the instruction
            // text and picture, with show-only set to true.
            _measureStage = 1;
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = 2 + _basePictureID;
            _lastInstructionPicture = "Spectrolino8mmmeasure.bmp";
            _lastInstructionShowOnly = true;
            return MeasureResult.MeasurePartial;
        }

        /// <summary>
        ///   When this function is called the sample is in position and the user has seen the instructions for moving the
        ///   sample into the instruments.
        /// </summary>
        protected override MeasureResult MeasureNext()
        {
            // The stage moves to 2 at once, so a second MeasureNext without a new MeasureStart
            // returns MeasureNoCallComplete.
            if (_measureStage == 1)
            {
                _measureStage = 2;
                if (!_abortNow)
                {
                    MeasureResult measureResult = ExtractReflectionData();
                    int i = MaxNumberOfExtractReflectionsAttempts;
                    // The post-decrement allows exactly MaxNumberOfExtractReflectionsAttempts
                    // retries. If every retry fails, MeasureRetry itself is returned to the
                    // caller.
                    while (measureResult == MeasureResult.MeasureRetry && i-- > 0)
                    {
                        // When the output measurement is wrong, we have to give some extra time, e.g. when external lighting is on
                        Thread.Sleep(1000);
                        measureResult = ExtractReflectionData();
                    }
                    // Color data is requested only after the reflection data has been accepted; a
                    // failure or retry result is returned without a color request.
                    if (measureResult == MeasureResult.MeasureOk)
                    {
                        measureResult = ExtractColorData();
                    }
                    else
                    {
                        return measureResult;
                    }
                    if (measureResult == MeasureResult.MeasureOk)
                    {
                        // The calibration is queried again, so a measurement taken with an invalid
                        // white reference still passes but asks for recalibration.
                        if (GetCalibrationsState())
                        {
                            LogMeasurement(true);
                            measureResult = MeasureResult.MeasurePass;
                        }
                        else
                        {
                            LogMeasurement(false);
                            measureResult = MeasureResult.MeasurePassCalibrate;
                        }
                    }
                    return measureResult;
                }
                // An abort is used up here, so the next measurement starts without it.
                _abortNow = false;
                return MeasureResult.MeasureAbort;
            }
            return MeasureResult.MeasureNoCallComplete;
        }

        private MeasureResult ExtractReflectionData()
        {
            // Sends "; 184 9 0" and expects ": 185 9 0" after a 500 ms wait. That answer prefix is
            // removed from the stored reply.
            if (!ExecuteCommand(COMMAND_SPECPARAMETERREQUEST + SPECTYPE_RS, ANSWER_SPECPARAMETERANSWER + SPECTYPE_RS, 500))
            {
                SetErrorText(_lastSpectroError);
                return MeasureResult.MeasureFail;
            }
            // A reply with too many zero values is treated as not ready, so the caller waits and
            // asks again.
            if (!ResponseContainsValidReflections())
            {
                return MeasureResult.MeasureRetry;
            }

            // The reply must end with one of the two status tails, or with " 0". The tails are
            // then removed, and Replace removes them wherever they occur.
            if (!_lastSpectroResponse.EndsWith(" 1 1 1 2 0") &&
                !_lastSpectroResponse.EndsWith(" 1 2 1 2 0") &&
                !_lastSpectroResponse.EndsWith(STATUSMODETYPE_INITALL))
            {
                return MeasureResult.MeasureFail;
            }
            _lastSpectroResponse = _lastSpectroResponse.Replace(" 1 1 1 2 0", "");

            _lastSpectroResponse = _lastSpectroResponse.Replace(" 1 2 1 2 0", "");

            // The trimmed reflection string is what Measurement later splits on spaces.
            _lastMeasurementData = _lastSpectroResponse.Trim();
            return MeasureResult.MeasureOk;
        }

        private bool ResponseContainsValidReflections()
        {
            // Tokens that fail to parse are counted too, because TryParse leaves zero in the
            // result on failure.
            var zeroValues = _lastSpectroResponse.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => {
                    double result;
                    double.TryParse(x, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
                    return result;
                    }).Count(x => x == 0);
            // Fewer than 36 zero tokens counts as valid. For example, a reply with 36 or more
            // zeros is rejected and retried.
            return zeroValues < 36;
        }

        private MeasureResult ExtractColorData()
        {
            // Sends "; 186 9 1" and expects ": 187 9 1", with the same 500 ms wait as the
            // reflection request.
            if (!ExecuteCommand(COMMAND_CPARAMETERREQUEST + CTYPE_LAB, ANSWER_CPARAMETERANSWER + CTYPE_LAB, 500))
            {
                SetErrorText(_lastSpectroError);
                return MeasureResult.MeasureFail;
            }
            // Without a known status tail the error text is still set. The Lab values are kept
            // only when the reply ends with the " 512" remote error; any other ending fails.
            if (!_lastSpectroResponse.EndsWith(" 1 1 1 2 2 1 0") &&
                !_lastSpectroResponse.EndsWith(" 1 2 1 2 2 1 0"))
            {
                SetErrorText(_lastSpectroError);
                if (!_lastSpectroResponse.EndsWith(REMOTEERRORSET_NOVALIDWHITE))
                {
                    return MeasureResult.MeasureFail;
                }
            }
            _lastSpectroResponse = _lastSpectroResponse.Replace(" 1 1 1 2 2 1 0", "");

            _lastSpectroResponse = _lastSpectroResponse.Replace(" 1 2 1 2 2 1 0", "");

            // The trimmed Lab string becomes the second array passed to MeasurementData.
            _lastLab65_10 = _lastSpectroResponse.Trim();
            return MeasureResult.MeasureOk;
        }

        /// <summary>
        ///   Starts the Calibration.
        /// </summary>
        private CalibrateResult CalibrateFirst()
        {
            // Stage 1 arms CalibrateNext. Show-only is false, unlike the measurement instruction.
            _calibrationStage = 1;
            SetInstructionText("InstrCal");
            _lastInstructionPictureID = 1 + _basePictureID;
            _lastInstructionPicture = "Spectrolino8mmcalibrate.bmp";
            _lastInstructionShowOnly = false;
            return CalibrateResult.CalibratePartial;
        }

        /// <summary>
        ///   Finishes the Calibration.
        /// </summary>
        private CalibrateResult CalibrateNext()
        {
            if (_calibrationStage == 1)
            {
                // The stage is cleared before any command is sent, so the device work runs at most
                // once for each CalibrateFirst.
                _calibrationStage = 0;
                // The connection timeout parameter is raised to 20000 before the white
                // measurement. The value stays in place for later exchanges on this link.
                _myCom.ConnectionParameters["timeout"] = "20000";
                // Sends "; 77 155", then the fixed parameter download, then "; 34 9 7", which must
                // be answered with ": 37 19". Each step waits 1000 ms before reading.
                if (!ExecuteCommand(COMMAND_MEASCONTROLDOWNLOAD + CONTROLTYPE_REMISSIONMEAS,
                    ANSWER_DOWNLOADERROR + " 0", 1000))
                {
                    SetErrorText(_lastSpectroError);
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrateFail;
                }
                if (!ExecuteCommand($"{COMMAND_PARAMETERDOWNLOAD} 3 1 2 1", ANSWER_DOWNLOADERROR + " 0", 1000))
                {
                    SetErrorText(_lastSpectroError);
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrateFail;
                }
                if (!ExecuteCommand(COMMAND_EXECREFMEASUREMENT + MEASUREMENTMODETYPE_WHITECALWITHWARN,
                    ANSWER_EXECERROR + ERRORTYPE_WHITEMEASOK, 1000))
                {
                    SetErrorText(_lastSpectroError);
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrateInvalidWhiteRef;
                }
                // Even an accepted white measurement counts as successful only when a new
                // calibration query reports the reference as valid.
                if (!GetCalibrationsState())
                {
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrateInvalidWhiteRef;
                }
                return CalibrateResult.CalibrateSuccess;
            }
            return CalibrateResult.NoDeviceForCalibration;
        }

        private CalibrateResult CalibrateEnd()
        {
            // Clears the stage, so a stray CalibrateNext after the UI ends does nothing.
            _calibrationStage = 0;
            return CalibrateResult.CalibrateUIend;
        }

        /// <summary>
        ///   Connects the com port.
        /// </summary>
        private void Connect()
        {
            // A connection class that is still free defaults to a COM port; any other class makes
            // this method throw, and DoInit turns that into InitFail.
            if (_spectroParameters.ConnectionDeviceClass == ConnectionDeviceClasses.ConnectionFree)
            {
                _spectroParameters.ConnectionDeviceClass = ConnectionDeviceClasses.ConnectionComport;
            }
            CreateConnectionDevice();
            if (_myCom.DeviceClass != ConnectionDeviceClasses.ConnectionComport)
            {
                throw new SpectroDriverException("Only ComPort2 class allowed");
            }
            ConnectComport();
        }

        /// <summary>
        /// Opens the port with 8 data bits, no parity, 1 stop bit, a 2000 timeout and XON/XOFF. It
        /// tries 57600, 9600, 19200 and 28800 in that order, and each rate has its own wait time.
        /// The first rate at which the device wakes up ends the search.
        /// </summary>
        private void ConnectComport()
        {
            var defaultWaitTimeIndex = 0;
            int[] baudRates = { 57600, 9600, 19200, 28800 };

            int[] defaultWaitTimes = {
                500, 50, MaxNumberOfExtractReflectionsAttempts, 10
            };
            int defaultBaudrate = baudRates[0];
            _myCom.ConnectionParameters["port"] = "COM" + _spectroParameters.ConnectionDeviceId;
            _myCom.ConnectionParameters["baudrate"] = defaultBaudrate.ToString();
            _myCom.ConnectionParameters["databits"] = "8";
            _myCom.ConnectionParameters["parity"] = "NONE";
            _myCom.ConnectionParameters["stopbits"] = "1";
            _myCom.ConnectionParameters["timeout"] = "2000";
            _myCom.ConnectionParameters["outxonxoff"] = "true";
            _myCom.ConnectionParameters["inxonxoff"] = "true";

            for (int i = 0; i < baudRates.Length; ++i)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baudRates[i]));
                // Each rate opens a new connection, and any failure or exception closes it before
                // the next rate is tried.
                _myCom.ConnectionParameters["baudrate"] = baudRates[i];
                _myCom.Connect();
                try
                {
                    _defaultWaitTime = defaultWaitTimes[i];
                    if (baudRates[i] != defaultBaudrate)
                    {
                        defaultWaitTimeIndex = i;
                    }
                    if (WakeUpSpectro())
                    {
                        _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", $"Baudrate {baudRates[i]}"));
                        // When the link works at a rate other than 57600, the device is told to
                        // switch and the port reopens at 57600. The method returns even if the
                        // second wake-up fails.
                        if (baudRates[i] != defaultBaudrate)
                        {
                            _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", $"Connected at {baudRates[i]}"));
                            SetBaudRate(defaultBaudrate);
                            Thread.Sleep(1000); //wait one second
                            _defaultWaitTime = defaultWaitTimes[defaultWaitTimeIndex];
                            _myCom.ConnectionParameters["baudrate"] = defaultBaudrate;
                            _myCom.Disconnect();
                            //new connection with defaultBaudrate
                            _myCom.Connect();
                            if (WakeUpSpectro())
                            {
                                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", $"Baudrate {defaultBaudrate}"));
                            }
                        }
                        return;
                    }
                    _myCom.Disconnect();
                    DumpLog();
                }
                catch (Exception)
                {
                    _myCom.Disconnect();
                }
            }
            // When every rate fails, _myCom is left disconnected, and DoInit reports that as not
            // connected.
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed"));
            DumpLog();
        }

        private bool ExecuteCommand(string command, string expectedResponse)
        {
            return ExecuteCommand(command, expectedResponse, _defaultWaitTime);
        }

        /// <summary>
        /// Repeats the exchange until it succeeds or the attempt limit is reached; the reply and
        /// error fields hold the result of the last attempt.
        /// </summary>
        private bool ExecuteCommand(string command, string expectResponse, int waitTime)
        {
            bool executed = false;
            int maxRetries = MaxNumberOfExecuteCommandAttempts;
            while (!executed && maxRetries-- > 0)
            {
                executed = ExecuteCommandInternal(command, expectResponse, waitTime);
            }
            return executed;
        }

        private bool ExecuteCommandInternal(string command, string expectResponse, int waitTime)
        {
            // Flushing first discards leftover input, so the read after the sleep sees only this
            // command's answer.
            _myCom.Flush();
            // The command is terminated with CR and LF from the base class. One read is made after
            // waiting waitTime milliseconds.
            _myCom.WriteData(command + CR + LF);
            Thread.Sleep(waitTime);
            try
            {
                _lastSpectroResponse = _myCom.ReadData();
            }
            catch (Exception e)
            {
                _lastError = e.Message;
                return false;
            }
            _lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
            _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");
            // Line breaks and leading XOFF and XON flow-control characters are stripped, so the
            // answer code sits at the start of the reply.
            _lastSpectroResponse = _lastSpectroResponse.TrimStart("\x13\x11".ToCharArray());
            // A null expected response accepts any reply text, including an empty one.
            if (expectResponse == null || _lastSpectroResponse.StartsWith(expectResponse))
            {
                _lastSpectroError = "";
            }
            else
            {
                _lastSpectroError = !string.IsNullOrWhiteSpace(_lastSpectroResponse) ?
                                    _lastSpectroResponse : "Retrieved empty response!";

                // For a download error only the code after ": 31" is kept. For example, ": 31 2"
                // leaves " 2" as the error.
                if (_lastSpectroResponse.StartsWith(ANSWER_DOWNLOADERROR))
                {
                    _lastSpectroError = _lastSpectroResponse.Replace(ANSWER_DOWNLOADERROR, "");
                }
            }
            if (expectResponse != null)
            {
                // Every occurrence of the expected prefix is removed, so callers parse only the
                // payload. For example, ": 11 … 1" becomes " … 1".
                _lastSpectroResponse = _lastSpectroResponse.Replace(expectResponse, "");
            }
            return _lastSpectroError == "";
        }

        /// <summary>
        /// Succeeds only when the device answers a parameter request and then accepts a status
        /// reset; the caller uses it to test each baud rate.
        /// </summary>
        private bool WakeUpSpectro()
        {
            _logEntries.Add(new LogVerboseEntry("INIT", "WAKUEPSPECTRO", "COMMAND ; 0"));
            return ExecuteCommand(COMMAND_PARAMETERREQUEST, ANSWER_PARAMETERANSWER) &&
               ExecuteCommand(COMMAND_RESETSTATUSDOWNLOAD + STATUSMODETYPE_INITWITHOUTREMOTE,
               ANSWER_DOWNLOADERROR + " 0");
        }

        private void SetBaudRate(int baudRate)
        {
            string setBaudRateType;
            // Unknown rates send nothing. For known rates the result of the command is not
            // checked; the caller relies on the wake-up at the new rate instead.
            if (baudRate == 57600)
            {
                setBaudRateType = CONTROLTYPE_SETBAUD57600;
            }
            else if (baudRate == 28800)
            {
                setBaudRateType = CONTROLTYPE_SETBAUD28800;
            }
            else if (baudRate == 19200)
            {
                setBaudRateType = CONTROLTYPE_SETBAUD19200;
            }
            else if (baudRate == 9600)
            {
                setBaudRateType = CONTROLTYPE_SETBAUD9600;
            }
            else
            {
                return;
            }
            ExecuteCommand(COMMAND_MEASCONTROLDOWNLOAD + setBaudRateType, ANSWER_DOWNLOADERROR + " 0", 1000);
        }

        /// <summary>
        ///   Return the status of the calibrations.
        /// </summary>
        protected override bool GetCalibrationsState()
        {
            var isCalibrated = GetCalibrationsStateInternal();
            if (isCalibrated)
            {
                _logEntries.Add(new LogInfoEntry("N.A.", "WHITE CALIBRATION STATUS", $"OK{NAME18TYPE_WHITE_50036}"));
            }
            else
            {
                _logEntries.Add(new LogInfoEntry("N.A.", "WHITE CALIBRATION STATUS", $"NOT OK{NAME18TYPE_WHITE_50036}"));
            }
            // Logs the payload of the parameter answer that decided the state, as left by the
            // query.
            _logEntries.Add(new LogVerboseEntry("N.A.", "WHITE CALIBRATION STATUS", _lastSpectroResponse));
            DumpLog();

            return isCalibrated;
        }

        private bool GetCalibrationsStateInternal()
        {
            // Sends "; 0" and expects ": 11". The reference counts as valid only when the answer
            // ends with " 1".
            if (!ExecuteCommand(COMMAND_PARAMETERREQUEST, ANSWER_PARAMETERANSWER))
            {
                SetErrorText(_lastSpectroError);
                return false;
            }
            if(!_lastSpectroResponse.EndsWith(REFVALIDTYPE_TRUE))
            {
                SetErrorText("RefValidTypeFalse");
                return false;
            }
            return true;
        }

        /// <summary>
        ///   Loads the messages.
        /// </summary>
        private void LoadMessages()
        {
            // Binds _messageManager to the Messages resources in this driver's assembly, which
            // hold the text for the error and instruction keys.
            Assembly manager = GetType().Assembly;
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_GMSpectrolino_Driver.Messages",
                manager);
        }
        #endregion
    }
}
