/*
 * Drives a serial instrument through a text command protocol. Every exchange goes through
 * ExecuteCommand, which writes a command plus CR, waits, reads until a reply carries a bracketed
 * status code, and leaves the reply body and code in shared fields that the caller inspects next.
 * Initialize finds a port and baud rate through Connect and ConnectComport, checks the identity
 * and applies settings in DoInit, then reads the serial number and logs state. Reset, Calibrate
 * and the Measure overrides are staged: a first call sends a command and sets an instruction, and
 * a later call polls the status query until the device reports a target value.
 * MeasurementIdentifications and the Measurement overloads list stored samples and fetch them by
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Resources;
using System.Reflection;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.Interfacing.SerialInterface;
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.Logging;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRiteRM61_Driver
{
    /// <summary>
    /// All device conversation state lives in base-class fields (_lastSpectroResponse,
    /// _lastSpectroError, _myCom and the stage counters), so calls must not overlap: each
    /// ExecuteCommand overwrites the reply the previous caller may still need.
    /// </summary>
    internal class XriteRm61Driver : SPM_XRite_Driver, ISpectroDriver
    {

        /// <summary>
        /// Status codes are compared against the bracketed text ExtractErrorCode pulls from each
        /// reply, so they keep their angle brackets; any other code, including the empty string
        /// left by a read exception, differs from ERROR_NO_ERROR and counts as failure in
        /// ExecuteCommandWithCheck and ProcessInitError.
        /// </summary>
        private const string ERROR_NO_ERROR = "<00>";
        /// <summary>
        /// WakeUpSpectro also accepts this code and ERROR_BAD_COMMAND, since a bracketed reply of
        /// either kind still means bytes arrived at the current baud rate.
        /// </summary>
        private const string ERROR_DEFAULT_LOADED_STATUS = "<04>";
        private const string ERROR_BAD_COMMAND = "<11>";
        /// <summary>
        /// Used by MeasureNext through getReflectionsCommand to fetch the data of the reading just
        /// taken.
        /// </summary>
        private const string COMMAND_GETREFLECTIONS_RM61 = "0001GM";

        #region private fields
        private string getReflectionsCommand = COMMAND_GETREFLECTIONS_RM61;
        /// <summary>
        /// Indexed by step: MeasureStart uses 0, CalibrateFirst 1, the black step of CalibrateNext
        /// 2 and Reset 3.
        /// </summary>
        private string[] RM_61_pictures = new string[]{"X-RiteRM61measure.bmp", 
										  "X-RiteRM61calibrateWhite.bmp",
										  "X-RiteRM61calibrateBlack.bmp",
										  "X-RiteRM61reset.bmp"};
        /// <summary>
        /// Set by SetPictureNames during Initialize; it stays null unless the configured type
        /// matches, and the staged methods index into it.
        /// </summary>
        private string[] pictureNames;
        #endregion
        #region XriteRm61Driver implementation
        /// <summary>
        /// Hides the base member with new and returns null, so callers reaching it through this
        /// type get no calibration details.
        /// </summary>
        public new Dictionary<string, string> CalibrationStatusData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Two-call protocol: Start records the WakeUp stage and sets the reset instruction, then
        /// End acts only if Start ran first; it drops the port and runs the full Initialize again,
        /// mapping Initialized to Ok, NoCalibration to the warning and every other init result to
        /// NotConnected. Any other stage or order returns Unknown.
        /// </summary>
        public ResetResult Reset(ResetStage stage)
        {
            if (!SpectroConnected())
                return ResetResult.NotConnected;

            if (stage == ResetStage.Start)
            {
                _abortNow = false;
                _resetStage = (int)ResetStageEx.WakeUp;

                SetInstructionText("InstrReset");
                // The picture ID offset and the pictureNames index are set as a pair in each step;
                // change them together.
                _lastInstructionPictureID = _basePictureID + 4;
                _lastInstructionPicture = pictureNames[3];
                _lastInstructionShowOnly = false;

                return ResetResult.Execute;
            }
            if (stage == ResetStage.End && _resetStage == (int)ResetStageEx.WakeUp)
            {
                _resetStage = (int)ResetStageEx.Reinitialize;

                _myCom.Disconnect();
                InitResult initResult = Initialize();
                if (initResult == InitResult.Initialized)
                    return ResetResult.Ok;
                if (initResult == InitResult.NoCalibration)
                    return ResetResult.WarningNoCalibraton;
                return ResetResult.NotConnected;
            }
            return ResetResult.Unknown;
        }

        /// <summary>
        /// Needs no device command: Start only clears the abort flag and reports Ok, and other
        /// stages give Unknown.
        /// </summary>
        public DBClearResult DBClear(DBClearStage stage)
        {
            if (!SpectroConnected())
                return DBClearResult.NotConnected;

            if (stage == DBClearStage.Start)
            {
                _abortNow = false;
                return DBClearResult.Ok;
            }
            return DBClearResult.Unknown;
        }

        /// <summary>
        /// Builds display labels for stored samples. GM returns the sample count, GetAllGroupNames
        /// the group letters, then each sample 1..count is read with a per-index GM query whose
        /// tenth comma field is its group number. Example: sample 3 is the first one in group 2, so
        /// it gets label "3: B/#1" under sort key "B#1". Labels come back in key order, and
        /// unreadable samples are left out, so the array can be shorter than the count.
        /// </summary>
        public string[] MeasurementIdentifications()
        {
            string[] retVal = new string[0];
            // countGroups is indexed by the raw group number from the reply and counts samples
            // seen per group, which gives each label its running #n.
            const int GROUP_COUNT = 26;
            int[] countGroups = new int[GROUP_COUNT];

            // sorted list contains items alphabetically sorted while building it.
            System.Collections.SortedList sortedList = new System.Collections.SortedList();

            if (ExecuteCommandWithCheck("GM"))
            {
                // An empty count reply yields the empty array.
                if (_lastSpectroResponse != "")
                {
                    int measurements = Convert.ToInt32(_lastSpectroResponse);
                    if (measurements > 0)
                    {
                        string[] allGroupNames = GetAllGroupNames(); 	// 'A', 'B', ...
                        retVal = new string[measurements];
                        int measurementsFound = 0;
                        // measurementsFound rises on both branches, so exactly the indices
                        // 1..measurements are queried and failed reads simply drop out.
                        for (int nextIndex = 1; measurementsFound < measurements; nextIndex++)
                        {
                            if (ExecuteCommandWithCheck(nextIndex.ToString("00000") + "02GM"))
                            {
                                // Field index 9 is the group number; it indexes both countGroups
                                // and allGroupNames.
                                int patchGroup = Convert.ToInt32(_lastSpectroResponse.Split(',')[9]);
                                countGroups[patchGroup]++;
                                string patchGroupName = allGroupNames[patchGroup];
                                string patchCounter = "#" + countGroups[patchGroup].ToString();
                                string drawingItemText = nextIndex.ToString() + ": " + patchGroupName + "/" + patchCounter;
                                // Keys compare as strings, so within a group "A#10" sorts before
                                // "A#2"; the per-group counter keeps keys unique, so Add does not
                                // meet a duplicate.
                                sortedList.Add(patchGroupName + patchCounter, drawingItemText);
                                measurementsFound++;
                            }
                            else
                                measurementsFound++;
                        }
                        for (int i = 0; i < sortedList.Count; i++)
                        {
                            retVal[i] = sortedList[sortedList.GetKey(i)].ToString();
                        }
                        // Shrinks the array to the number of samples actually read, which drops
                        // the unfilled tail slots.
                        Array.Resize(ref retVal, sortedList.Count);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a list indexed by group number with slot 0 left null, filled from the fixed
        /// letter table for groups 1..n, where n is the GG reply; for example n = 3 gives [null,
        /// "A", "B", "C"]. A failed GG gives an empty array.
        /// </summary>
        private string[] GetAllGroupNames()
        {
            string[] groupList = new string[0];
            string[] groupNames = new string[] { "-", "A", "B", "C", "D", "E", "F", "G", "H", "J",
                                                "K", "L", "M", "N", "P", "Q", "R", "S", "T", "U", 
                                                "V", "W", "X", "Y", "Z" };
            if (ExecuteCommandWithCheck("GG"))
            {
                int groupCount = Convert.ToInt32(_lastSpectroResponse);
                groupList = new string[groupCount + 1];
                for (int group = 1; group <= groupCount; group++)
                {
                    groupList[group] = groupNames[group];
                }
            }
            return groupList;
        }

        /// <summary>
        /// Reports success only for the ERROR_NO_ERROR code; on failure it logs and sets the error
        /// text, so callers can just stop. The reply body stays in _lastSpectroResponse for the
        /// caller.
        /// </summary>
        private bool ExecuteCommandWithCheck(string command)
        {
            ExecuteCommand(command);
            if (_lastSpectroError != ERROR_NO_ERROR)
            {
                _logEntries.Add(new LogErrorEntry("SAMPLES", "DATABASE", "Command Failed:" + _lastSpectroError));
                SetErrorText(_lastSpectroError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// End is handled before the connection check, so the stage counter is reset and state
        /// logged even when the device is gone. Start and Execute clear the base state first; Start
        /// then begins the white step, and Execute advances whatever step the stage counter holds.
        /// </summary>
        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            if (stage == CalibrationStage.End)
                return CalibrateEnd();

            if (!SpectroConnected())
                return CalibrateResult.NotConnected;

            ClearState();

            if (stage == CalibrationStage.Start)
            {
                _abortNow = false;
                return CalibrateFirst();
            }
            else if (stage == CalibrationStage.Execute)
            {
                return CalibrateNext();
            }
            return CalibrateResult.Unknown;
        }

        /// <summary>
        /// An empty name returns the last reading taken by MeasureNext, paired with the placeholder
        /// Lab fields. A non-empty name must equal one of the labels from
        /// MeasurementIdentifications, and its number before ':' selects the stored sample; for
        /// example "12: A/#3" sends "00012001GM". An unmatched name, a missing last reading or a
        /// failed read gives MeasurementData with null arrays.
        /// </summary>
        public ISpectroMeasurementData Measurement(string measurementName)
        {

            if (measurementName == "")
            {
                if (_lastMeasurementData != null)
                {
                    string[] response = _lastMeasurementData.Split(',');
                    string[] lab65_10 = _lastLab65_10.Split(',');
                    return new MeasurementData(response, lab65_10);
                }
            }
            else
            {
                string[] identifications = MeasurementIdentifications();
                for (int i = 0; i < identifications.Length; i++)
                {
                    if (measurementName == identifications[i])
                    {
                        int index = Convert.ToInt32(measurementName.Split(':')[0]);
                        // Waits 400 ms instead of _defaultWaitTime before reading the reply.
                        ExecuteCommand(index.ToString("00000") + "001GM", 400);
                        if (_lastSpectroError != ERROR_NO_ERROR)
                        {
                            _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
                            SetErrorText(_lastSpectroError);
                            return new MeasurementData(null, null);
                        }
                        string[] response = _lastSpectroResponse.Split(',');
                        return new MeasurementData(response, null);
                    }
                }
            }
            return new MeasurementData(null, null);
        }

        /// <summary>
        /// Looks up the label whose number prefix matches, for example 7 matches "7: B/#2". The ":"
        /// in the prefix keeps 7 from matching "17: ...". If no label matches, the fallback name
        /// "007" equals no label either, so Measurement(string) returns the empty result.
        /// </summary>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            string name = measurementIndex.ToString("000");
            foreach (string id in MeasurementIdentifications())
                if (id != null && id.StartsWith(measurementIndex.ToString() + ":"))
                    name = id;
            return Measurement(name);
        }

        /// <summary>
        /// Builds a new feature set on each read, with eight fixed flags whose meaning lies in the
        /// SpectroFeatures constructor.
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                return new SpectroFeatures(false, true, true, false, false, true, true, false);
            }
        }

        #endregion
        #region XriteRm61Driver methods
        /// <summary>
        /// With auto-detect, each serial port gets up to ConnectionTrials DoInit attempts. Only
        /// SpectroError retries on the same port; NotConnected or InvalidIdentity move to the next
        /// port, and Initialized or NoCalibration stop the search. Without auto-detect the
        /// configured port is retried until one of those two results comes back. With
        /// ConnectionTrials of 0 the result stays NotConnected.
        /// </summary>
        protected override InitResult Initialize()
        {
            LoadMessages();
            SetPictureNames();

            _logEntries.Add(new LogVerboseEntry("INIT", "INIT", "Start initializing"));

            ClearState();
            InitResult initResult = InitResult.NotConnected;
            if (_spectroParameters.AutoDetectPort)
            {
                foreach (SerialPortDescription port in Communications.SerialPorts.Ports)
                {
                    for (int attempt = 0; attempt < _spectroParameters.ConnectionTrials; attempt++)
                    {
                        // The port number is written into the shared parameters, so the port that
                        // finally succeeds stays configured after the loop.
                        _spectroParameters.ConnectionDeviceId = port.Number.ToString();
                        initResult = DoInit();//initResult ok and no calibration is valid calibration for RM-61
                        if (initResult == InitResult.Initialized || initResult == InitResult.NoCalibration
                            || initResult == InitResult.NotConnected || initResult == InitResult.InvalidIdentity)
                        {
                            break;
                        }
                    }
                    if (initResult == InitResult.Initialized)
                        break;
                    if (initResult == InitResult.NoCalibration)
                        break;
                }
            }
            else
            {
                for (int attempt = 0; attempt < _spectroParameters.ConnectionTrials; attempt++)
                {
                    initResult = DoInit();
                    if (initResult == InitResult.Initialized || initResult == InitResult.NoCalibration)
                        break;
                }
            }
            // Both success results count as usable, so the serial number read and the state
            // logging also run when calibration is needed.
            if (initResult == InitResult.Initialized || initResult == InitResult.NoCalibration)
            {
                ExecuteCommand("00SN");
                _serialNumber = _lastSpectroResponse;
                _spectroParameters.SpectroSerialNumber = _serialNumber;

                DumpLog();

                LogBattery("INIT");
                LogSettings("INIT");
                LogCalibrationState("INIT");
            }
            return initResult;
        }

        /// <summary>
        /// Ordered handshake: connect if needed, send CE and SV, check that the SV reply holds the
        /// configured type, keep the rest as firmware text, apply the settings lists, set the
        /// clock, and map the calibration state to Initialized or NoCalibration. A failed status
        /// code at any checked step disconnects through ProcessInitError and returns SpectroError.
        /// </summary>
        private InitResult DoInit()
        {
            // updateable: Black mirror is mandatory, but White is updateable by driver
            string[] initCommands = new string[] { "0301CF", "0107CF", "0008CF", "081ECF" };

            // old but good: APD only
            string[] initCommands961 = new string[] { "0005CF", "000BCF", "0716CF", "0218CF" };
            string expectedSpectroType = _spectroParameters.SpectroType;
            try
            {
                if (_myCom == null || !_myCom.Connected)
                {
                    Connect();
                }
                if (_myCom.Connected)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "CE"));
                    ExecuteCommand("CE");
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "SV"));
                    ExecuteCommand("SV");

                    if (!ProcessInitError())
                        return InitResult.SpectroError;

                    // Both sides are upper-cased, so a configured "X-Rite RM61" matches a reply
                    // containing "X-RITE RM61". On a mismatch the port is released, so the caller
                    // can probe another.
                    if (_lastSpectroResponse.ToUpper().IndexOf(expectedSpectroType.ToUpper()) == -1)
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Invalid spectro identity:" + _lastSpectroResponse));
                        _myCom.Disconnect();
                        return InitResult.InvalidIdentity;
                    };
                    // Replace is case-sensitive, so the type text is stripped only when the reply
                    // spells it exactly as configured.
                    _firmware = _lastSpectroResponse.Replace(expectedSpectroType, "").Trim();

                    if (!DoSettings(initCommands))
                        return InitResult.SpectroError;
                    // The second list is applied only for the X-Rite 961 type, after the common
                    // list.
                    if (expectedSpectroType.ToUpper() == "X-RITE 961" && !DoSettings(initCommands961))
                        return InitResult.SpectroError;
                    // The clock text is hour, minute, second, month, day and year separated by
                    // spaces, sent after a CR in the same write.
                    string date = DateTime.Now.ToString("HH mm ss MM dd yyyy");
                    ExecuteCommand("07CK" + CR + date);//set clock
                    _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro time set to: " + date));
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        return InitResult.Initialized;
                    }
                    else
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized but requires calibration"));
                        return InitResult.NoCalibration;
                    }
                }
                SetErrorText("NotConnected");
                _myCom.Disconnect(); // should free com port if failed
                return InitResult.NotConnected;
            }
            catch (Exception e)
            {
                // Any exception, including the one Connect throws for a non-COM device class, ends
                // as InvalidIdentity, which makes auto-detect move on to the next port. _lastError
                // keeps the message plus any inner message.
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", e);
                _lastError = e.Message + (e.InnerException != null ? e.InnerException.Message : "");
                _myCom.Disconnect();       // should free com port if failed
                return InitResult.InvalidIdentity;

            }
        }

        /// <summary>
        /// Stops at the first command whose status is not ERROR_NO_ERROR; by then ProcessInitError
        /// has already disconnected the port.
        /// </summary>
        private bool DoSettings(string[] initCommands)
        {
            for (int i = 0; i < initCommands.Length; i++)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Setting:" + initCommands[i]));
                ExecuteCommand(initCommands[i]);
                if (!ProcessInitError())
                    return false;
            }
            return true;

        }

        private bool ProcessInitError()
        {
            if (_lastSpectroError != ERROR_NO_ERROR)
            {
                _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
                SetErrorText(_lastSpectroError);
                _myCom.Disconnect();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refuses to start without a valid calibration, then sets the Execute stage, sets
        /// instruction picture 0 and triggers the reading. MeasureNext must be called next to wait
        /// for the reading and fetch it.
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            // Check if calibration is up to date
            if (!GetCalibrationsState())
            {
                _lastError = "Measurement not possible: Spectro requires calibration";
                return MeasureResult.NoCalibration;
            }
            _measureStage = (int)MeasureStageEx.Execute;
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = pictureNames[0];
            _lastInstructionShowOnly = true;
            ExecuteCommand("0001SM");
            return MeasureResult.Execute;
        }

        /// <summary>
        /// Acts once per MeasureStart: the stage moves to End before polling, so a repeat call
        /// returns Unknown. It polls ST with 200 ms waits until the reply parses to 1 or the abort
        /// flag is set. It then fetches the data with the port timeout set to 500.
        /// </summary>
        protected override MeasureResult MeasureNext()
        {

            double isReady;
            if (_measureStage == (int)MeasureStageEx.Execute)
            {
                _measureStage = (int)MeasureStageEx.End;
                do
                {
                    ExecuteCommand("ST", 200);
                    // TryParse leaves 0 when the reply is not an integer, so an unreadable status
                    // just leads to another poll.
                    double.TryParse(_lastSpectroResponse, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.CurrentInfo, out isReady);
                }
                while (isReady != 1 && !_abortNow);
                if (_abortNow)
                {
                    _abortNow = false;
                    SetErrorText(_lastSpectroError);
                    return MeasureResult.Error;
                }
                _myCom.Timeout = 500;
                ExecuteCommand(getReflectionsCommand);
                if (_lastSpectroError != ERROR_NO_ERROR)
                {
                    SetErrorText(_lastSpectroError);
                    return MeasureResult.Error;
                }
                _lastMeasurementData = _lastSpectroResponse; //store spectral array data

                

                // Fixed placeholder with three fields, so that Measurement("") can split it
                // alongside the spectral data.
                _lastLab65_10 = "0,0,0";
                LogBattery("MEASURE");
                // Calibration is rechecked after the reading; if it has lapsed, the data is still
                // kept but the result is Warning.
                if (GetCalibrationsState())
                {
                    LogMeasurement(true);
                    return MeasureResult.Ok;
                }
                else
                {
                    LogMeasurement(false);
                    return MeasureResult.Warning;
                }
            }

            return MeasureResult.Unknown;
        }



        /// <summary>
        /// First calibration step: sets the Execute stage, logs battery and calibration state, sets
        /// picture 1 and triggers the white step with 0101SM.
        /// </summary>
        private CalibrateResult CalibrateFirst()
        {
            _calibrationStage = (int)CalibrateStageEx.Execute;
            LogBattery("CALIBRATE");
            LogCalibrationState("CALIBRATE");

            SetInstructionText("InstrCalibrWhite");
            _lastInstructionPictureID = _basePictureID + 3;
            _lastInstructionPicture = pictureNames[1];
            _lastInstructionShowOnly = true;
            ExecuteCommand("0101SM");
            return CalibrateResult.Execute;
        }

        /// <summary>
        /// Driven by the stage counter. In Execute it polls until status 2 (status 5 ends in
        /// Error), then starts the black step and returns Execute again. In Black it polls until
        /// status 3 (status 6 ends in Error) and returns Ok. Abort, a failing status or a bad
        /// status code resets the stage to Idle and returns Error.
        /// </summary>
        private CalibrateResult CalibrateNext()
        {
            double isReady;
            switch (_calibrationStage)
            {
                case (int)CalibrateStageEx.Execute:
                    // Raises the port timeout to 5000 for the polling below; later commands keep
                    // this value until another path sets it.
                    _myCom.Timeout = 5000;
                    do
                    {
                        ExecuteCommand("ST");
                        double.TryParse(_lastSpectroResponse, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.CurrentInfo, out isReady);
                    }
                    while (isReady != 2 && !_abortNow && isReady != 5);
                    if (_abortNow || isReady == 5)
                    {
                        SetErrorText(_lastSpectroError);
                        _calibrationStage = (int)CalibrateStageEx.Idle;
                        return CalibrateResult.Error;
                    }
                    _calibrationStage = (int)CalibrateStageEx.Black;
                    SetInstructionText("InstrCalibrBlack");
                    _lastInstructionPictureID = _basePictureID + 2;
                    _lastInstructionPicture = pictureNames[2];
                    _lastInstructionShowOnly = true;
                    ExecuteCommand("0201SM");
                    return CalibrateResult.Execute;
                case (int)CalibrateStageEx.Black:

                    do
                    {
                        ExecuteCommand("ST");
                        double.TryParse(_lastSpectroResponse, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.CurrentInfo, out isReady);
                    }
                    while (isReady != 3 && !_abortNow && isReady != 6);
                    if (_abortNow || isReady == 6)
                    {
                        SetErrorText(_lastSpectroError);
                        _calibrationStage = (int)CalibrateStageEx.Idle;
                        return CalibrateResult.Error;
                    }
                    if (_lastSpectroError != ERROR_NO_ERROR)
                    {
                        SetErrorText(_lastSpectroError);
                        _calibrationStage = (int)CalibrateStageEx.Idle;
                        _myCom.Timeout = 200;
                        return CalibrateResult.Error;
                    }
                    return CalibrateResult.Ok;

                default:
                    return CalibrateResult.Unknown;
            }
        }

        /// <summary>
        /// Closing step reached through Calibrate(End): resets the stage to Idle, logs battery and
        /// calibration state, and returns Finished whatever the earlier steps returned.
        /// </summary>
        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = (int)CalibrateStageEx.Idle;
            LogBattery("CALIBRATE");
            LogCalibrationState("CALIBRATE");
            return CalibrateResult.Finished;
        }

        /// <summary>
        /// USB serial bridges are handled as plain COM ports by rewriting the shared parameters
        /// before the device is created. Any other class throws, and DoInit turns that into
        /// InvalidIdentity.
        /// </summary>
        private bool Connect()
        {
            if (_spectroParameters.ConnectionDeviceClass == ConnectionDeviceClasses.UsbSerialBridge)
                _spectroParameters.ConnectionDeviceClass = ConnectionDeviceClasses.ComPort;
            CreateConnectionDevice();
            if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
                return ConnectComport();
            else
                throw new SpectroDriverException("Only ComPort class allowed");
        }

        /// <summary>
        /// Tries each baud rate in turn, paired with the wait time at the same index (9600 with 50
        /// ms, 19200 with 25 ms and so on), and stops at the first rate where WakeUpSpectro gets a
        /// bracketed reply. If that rate is not 9600, the unit is told to switch with SetBaudRate
        /// and the port is reopened at 9600. When every rate fails, it logs, dumps the log and
        /// returns false.
        /// </summary>
        private bool ConnectComport()
        {
            int modifiedBaudRateIndex = 0;
            int[] baudRates = new int[] { 9600, 19200, 4800, 2400, 1200, 600, 300 }; //The initial setup baud rate for the unit is 9600
            int[] defaultWaitTimes = new int[] { 50, 25, 100, 200, 400, 900, 1600 };

            int standardBaudRate = baudRates[0];
            _myCom.ConnectionParameters["port"] = "COM" + _spectroParameters.ConnectionDeviceId;
            _myCom.ConnectionParameters["baudrate"] = standardBaudRate.ToString();
            _myCom.ConnectionParameters["databits"] = "8";
            _myCom.ConnectionParameters["parity"] = "NONE";
            _myCom.ConnectionParameters["stopbits"] = "1";
            _myCom.ConnectionParameters["timeout"] = "200";
            _myCom.ConnectionParameters["outxonxoff"] = "false";
            _myCom.ConnectionParameters["inxonxoff"] = "false";
            for (int i = 0; i < baudRates.Length; i++)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baudRates[i]));
                _myCom.ConnectionParameters["baudrate"] = baudRates[i];
                _myCom.Connect();
                try
                {
                    _defaultWaitTime = defaultWaitTimes[i];
                    if (baudRates[i] != standardBaudRate)
                        modifiedBaudRateIndex = i;

                    if (WakeUpSpectro())
                    {
                        _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + baudRates[i]));
                        if (baudRates[i] != standardBaudRate)
                        {
                            _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Connected at " + baudRates[i]));
                            SetBaudRate(standardBaudRate);
                            _defaultWaitTime = defaultWaitTimes[modifiedBaudRateIndex];
                            _myCom.ConnectionParameters["baudrate"] = standardBaudRate;
                            _myCom.Disconnect();
                            _myCom.Connect();
                            if (WakeUpSpectro())
                            {
                                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + baudRates[i]));
                                return true;
                            }
                        }
                        return true;
                    }
                    _myCom.Disconnect();
                }
                catch (Exception) { _myCom.Disconnect(); }
            }
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed"));
            DumpLog();
            return false;
        }

        /// <summary>
        /// Uses _defaultWaitTime, which ConnectComport sets from the baud rate that answered.
        /// </summary>
        private void ExecuteCommand(string command)
        {
            ExecuteCommand(command, _defaultWaitTime);
        }

        /// <summary>
        /// Writes the command with CR, sleeps waitTime ms, then reads until a read contains "&lt;".
        /// Each ReadData result replaces the previous one rather than adding to it. A read
        /// exception stores the message in _lastError and leaves an empty status code, which
        /// differs from ERROR_NO_ERROR. Otherwise line breaks are removed and the bracketed code is
        /// split off: "123,456&lt;00&gt;" leaves response "123,456" and code "&lt;00&gt;".
        /// </summary>
        private void ExecuteCommand(string command, int waitTime)
        {
            _myCom.WriteData(command + CR);
            Thread.Sleep(waitTime);
            try
            {
                _lastSpectroResponse = "";
                while (_lastSpectroResponse.IndexOf("<") < 0)
                {
                    _lastSpectroResponse = _myCom.ReadData();
                }
            }
            catch (Exception e)
            {
                _lastError = e.Message;
                _lastSpectroError = "";
                return;
            }

            _lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
            _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");

            _lastSpectroError = ExtractErrorCode(_lastSpectroResponse);
            if (_lastSpectroError != "")
                _lastSpectroResponse = _lastSpectroResponse.Replace(_lastSpectroError, "");

            // After a failing code, CE is sent and the port flushed without reading the reply to
            // CE.
            if (_lastSpectroError != ERROR_NO_ERROR)
            {
                _myCom.WriteData("CE" + CR);
                _myCom.Flush();
            }
        }

        /// <summary>
        /// Any of three codes counts as an answer, so ConnectComport can settle on a baud rate even
        /// when the unit rejects CE or reports the defaults-loaded code.
        /// </summary>
        private bool WakeUpSpectro()
        {
            ExecuteCommand("CE");
            return (_lastSpectroError == ERROR_NO_ERROR || _lastSpectroError == ERROR_DEFAULT_LOADED_STATUS ||
                    _lastSpectroError == ERROR_BAD_COMMAND);
        }

        /// <summary>
        /// Waits 500 ms; ConnectComport does not check the returned flag and reconnects at the new
        /// rate either way.
        /// </summary>
        private bool SetBaudRate(int baudRate)
        {
            ExecuteCommand(baudRate.ToString() + "BR", 500);
            return (_lastSpectroError == ERROR_NO_ERROR);
        }

        /// <summary>
        /// Calibration is valid only when the trimmed 01XD reply body is "00" and the status code
        /// is ERROR_NO_ERROR. Any other body becomes an error text key made of the body plus
        /// "_01XD", for example "12" gives "12_01XD". An exception from SetErrorText is ignored, so
        /// the method still returns false.
        /// </summary>
        protected override bool GetCalibrationsState()
        {
            ExecuteCommand("01XD");
            if (_lastSpectroResponse.Trim() != "00")
            {
                try
                {
                    SetErrorText(_lastSpectroResponse + "_01XD");
                }
                catch { }
                return false;
            }
            return _lastSpectroError.ToString() == ERROR_NO_ERROR;
        }

        private void LoadMessages()
        {
            Assembly assembly = this.GetType().Assembly;
            // The base name and assembly must match the embedded messages resource;
            // ResourceManager reports a wrong name only when a message is looked up.
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_RM61_Driver.MessagesRM61", assembly);
        }

        private void SetPictureNames()
        {
            // Compared upper-case, so any casing of the configured type matches.
            if (_spectroParameters.SpectroType.ToUpper() == "X-RITE RM61")
            {
                this.pictureNames = RM_61_pictures;
            }
        }

        /// <summary>
        /// Takes the text from the last "&lt;" through the last "&gt;". It returns empty when there
        /// is no "&lt;" or the last "&gt;" does not come after it; for example "12&lt;00" gives
        /// empty, which ExecuteCommand then treats as a failing code.
        /// </summary>
        private string ExtractErrorCode(string buffer)
        {
            int edgeOne = buffer.LastIndexOf("<");
            if (edgeOne == -1) return "";

            int edgeTwo = buffer.LastIndexOf(">");
            if (edgeOne >= edgeTwo) return "";

            return buffer.Substring(edgeOne, edgeTwo - edgeOne + 1);
        }

        /// <summary>
        /// Queries a fixed set of settings and logs each reply body under its label. If a query
        /// throws, the exception is logged instead, and the collected entries are dumped in both
        /// cases.
        /// </summary>
        private void LogSettings(string action)
        {
            try
            {
                ExecuteCommand("BR");
                _logEntries.Add(new LogVerboseEntry(action, "BAUDRATE", _lastSpectroResponse));

                ExecuteCommand("05CF");
                _logEntries.Add(new LogVerboseEntry(action, "AUTO TRANSMIT MODE", _lastSpectroResponse));

                ExecuteCommand("07CF");
                _logEntries.Add(new LogVerboseEntry(action, "DATA SEPARATOR", _lastSpectroResponse));

                ExecuteCommand("08CF");
                _logEntries.Add(new LogVerboseEntry(action, "DELIMITER", _lastSpectroResponse));

                ExecuteCommand("0BCF");
                _logEntries.Add(new LogVerboseEntry(action, "HEADER PRINTOUT", _lastSpectroResponse));

                ExecuteCommand("16CF");
                _logEntries.Add(new LogVerboseEntry(action, "ILLUMINANT/OBSERVER", _lastSpectroResponse));

                ExecuteCommand("18CF");
                _logEntries.Add(new LogVerboseEntry(action, "COLOR METRIC", _lastSpectroResponse));

                ExecuteCommand("1ECF");
                _logEntries.Add(new LogVerboseEntry(action, "CALIBRATION TIMEOUT", _lastSpectroResponse));
            }
            catch (Exception e)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG SETTINGS", e.Message));
            }
            DumpLog();
        }

        /// <summary>
        /// Reads four battery and charger values under the given action tag; like LogSettings, it
        /// logs and dumps even when a query throws.
        /// </summary>
        private void LogBattery(string action)
        {
            try
            {
                ExecuteCommand("00BA");
                _logEntries.Add(new LogVerboseEntry(action, "BATTERY VOLTAGE", _lastSpectroResponse));

                ExecuteCommand("01BA");
                _logEntries.Add(new LogVerboseEntry(action, "BATTERY TEMP", _lastSpectroResponse));

                ExecuteCommand("02BA");
                _logEntries.Add(new LogVerboseEntry(action, "CHARGER VOLTAGE", _lastSpectroResponse));

                ExecuteCommand("04BA");
                _logEntries.Add(new LogVerboseEntry(action, "CHARGE STATE", _lastSpectroResponse));
            }
            catch (Exception e)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG BATTERY STATE", e.Message));
            }
            DumpLog();
        }

        /// <summary>
        /// Logs the raw 01XD reply body, the same query GetCalibrationsState judges, without
        /// interpreting it.
        /// </summary>
        private void LogCalibrationState(string action)
        {
            try
            {
                // this is common command to verify calibration status 
                ExecuteCommand("01XD");
                _logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", _lastSpectroResponse));
            }
            catch (Exception e)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", e.Message));
            }
            DumpLog();
        }
        #endregion
    }
}
