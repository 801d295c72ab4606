/*
 * Drives a serial-connected spectrophotometer through text commands. Initialize connects
 * (optionally scanning every serial port), probes baud rates, sends any missing config settings,
 * reads identity and serial number, and sets the device clock. Calibrate runs a staged white,
 * black and verification sequence; MeasureStart and MeasureNext take one measurement and keep its
 * values for Measurement() to return. Every device exchange goes through ExecuteCommand, which
 * stores the reply split into lines in _lastSpectroResponseSplit and replaces the previous reply,
 * so a reply needed after further commands must be copied first. Calibration readiness combines
 * the calibration flags in the device status line with a 12-hour age read from a marker file's
 * creation time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Threading;
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.Interop;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Logging;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_CI7_Driver
{
    /// <summary>
    /// Stage counters (_calibrationStage, _measureStage), the cached status line and the last reply
    /// are instance fields shared by all methods. Each command overwrites the stored reply, so any
    /// reply a method needs must be read before it sends its next command.
    /// </summary>
    class XriteCi7Driver : SPM_XRite_Driver, ISpectroDriver, IDisposable
    {
        /// <summary>
        /// Instruction bitmaps, used by position: index 0 for measuring, index 1 for the white
        /// prompt (also reused for the green tile prompt), index 2 for the black prompt.
        /// </summary>
        string[] XR_CI7_pictures = { "X-RiteCi7measure.bmp", "X-RiteCi7calibrateWhite.bmp", "X-RiteCi7calibrateBlack.bmp" };
        private const string ERROR_NO_ERROR = "00";
        /// <summary>
        /// Marker file in the spectro folder; only its creation time matters, read as the moment of
        /// the last successful calibration.
        /// </summary>
        private const string CALTIMEFILENAME = "XRiteColorI7.cal";
        /// <summary>
        /// Stays null until Initialize calls SetPictureNames. MeasureStart and the calibration
        /// stages index into it, so Initialize must have run first.
        /// </summary>
        string[] pictureNames;
        /// <summary>
        /// Each name maps to the prefix of one reply line: '_' is replaced by '[' and ']' is
        /// appended, so data_sci becomes "data[sci]" and datasum_sce becomes "datasum[sce]".
        /// </summary>
        enum MeasureResponses
        {
            data_sci,
            status_sci,
            data_sce,
            status_sce,
            datasum_sci,
            datasum_sce
        };
        /// <summary>
        /// Each member's numeric value is the character position of that flag in the status line
        /// read by GetStatusValue. Positions 11 and 12 have no member because MeasurementInitiator
        /// jumps to 13, and ClockStatus and NetProfilerStatus follow at 14 and 15.
        /// </summary>
        enum StatusData
        {
            WhiteCalibration,
            BlackCalibration,
            MeasureMode,
            SpecularComponent,
            UVFilter,
            AperturePlate,
            ZoomLens,
            OperationSucces,
            LightLimit,
            DarkLimit,
            ApertureZoomMatch,
            MeasurementInitiator = 13,
            ClockStatus,
            NetProfilerStatus
        }
        /// <summary>
        /// Cached status line. CalibBlackNeeded and CalibWhiteNeeded send a fresh "status" only
        /// when this is null or empty, and GetCalibrationsState clears it first so each check reads
        /// the device anew.
        /// </summary>
        string _lastStatusRecord = string.Empty;
        /// <summary>
        /// TimeSpan(0, 12, 0, 0) is 0 days and 12 hours, so the start value is exactly 12 hours
        /// ago. GetCalibrationsState tests TotalHours &gt;= 12, so calibration counts as expired
        /// until the marker file or a successful calibration sets a newer time.
        /// </summary>
        DateTime _lastCalib = DateTime.Now - new TimeSpan(0, _maxcalibIntervalHours, 0, 0);
        private const int _maxcalibIntervalHours = 12;

        /// <summary>
        /// Copied from _spectroParameters.CaRMAMode on each successful connect. When true,
        /// MeasureStart marks its instruction as show-only.
        /// </summary>
        private bool _carmamode = false;

        /// <summary>
        /// Reference L, a, b for the green tile check, parsed in Initialize from the
        /// comma-separated PlateCalRef.
        /// </summary>
        private double[] GreenTileRef = new double[3];
        /// <summary>
        /// Largest dE2000 between the measured and reference green tile that calibration stage 8
        /// accepts.
        /// </summary>
        private double GreenTileDEMax = 0.4f;
        /// <summary>
        /// Set only when PlateCalRef has exactly three parts and all of them parse. When true, a
        /// successful black calibration jumps to the green tile stages instead of the black and
        /// white reading checks.
        /// </summary>
        private bool GreenTileRefValid = false;
        /// <summary>
        /// Set by Connect from the connection class. In ExecuteCommand it selects the 200 ms poll
        /// interval and makes each read replace, rather than append to, the gathered reply.
        /// </summary>
        private bool IsComport2 = false;
        #region ISpectroDriver Members

        /// <summary>
        /// Always returns null, for any state.
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only ResetStage.DoNext does work; any other stage returns Failure_General. A
        /// disconnected spectro fails first, before any command is sent.
        /// </summary>
        public ResetResult Reset(ResetStage stage)
        {
            if (!SpectroConnected())
            {
                return ResetResult.Failure_Initialization;
            }

            if (stage == ResetStage.DoNext)
            {
                // Clears a pending abort and marks reset stage 1 before the device is
                // re-initialised.
                _abortNow = false;
                _resetStage = 1;

                // The result of this command is not checked; the sequence continues either way.
                ExecuteCommand("7fge");
                // The 5 s pause happens only when this command gets a prompted reply, giving the
                // device time before Initialize talks to it again.
                if (ExecuteCommand("01ri"))
                {
                    Thread.Sleep(5000);
                }

                // Runs the full Initialize again, including port detection, baud probing and
                // config writes, and maps its two success results. Every other init result becomes
                // Failure_Initialization.
                InitResult initResult = this.Initialize();
                if (initResult == InitResult.Success)
                {
                    return ResetResult.Success;
                }
                else if (initResult == InitResult.SuccessCalibrationRequired)
                {
                    return ResetResult.SuccessCalibrationRequired;
                }

                return ResetResult.Failure_Initialization;
            }
            else
            {
                return ResetResult.Failure_General;
            }
        }

        /// <summary>
        /// No database to clear; always reports success.
        /// </summary>
        public DBClearResult DBClear(DBClearStage stage)
        {
            return DBClearResult.Success;
        }

        /// <summary>
        /// Always returns an empty array, so no named measurements are offered.
        /// </summary>
        public string[] MeasurementIdentifications()
        {
            List<string> measurementNames = new List<string>();
            return measurementNames.ToArray();
        }

        /// <summary>
        /// Entry point of the calibration state machine. Begin resets to stage 1, DoNext advances
        /// whatever stage is current, and CancelCurrentPhase resets to stage 0 and reports Aborted
        /// without checking the connection.
        /// </summary>
        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            if (stage == CalibrationStage.CancelCurrentPhase)
            {
                return CalibrateEnd();
            }

            if (!this.SpectroConnected())
            {
                SetErrorText("NotConnected");
                return CalibrateResult.Failure_NotConnected;
            }

            // Clears the base class's state for this call before the stage is dispatched.
            this.ClearState();
            if (stage == CalibrationStage.Begin)
            {
                // Only Begin clears the abort flag; DoNext keeps whatever was set.
                _abortNow = false;
                return this.CalibrateFirst();
            }
            else if (stage == CalibrationStage.DoNext)
            {
                return this.CalibrateNext();
            }

            // Reached for stages other than Begin, DoNext and CancelCurrentPhase.
            return CalibrateResult.Failure_General;
        }

        /// <summary>
        /// Returns the last stored measurement only for an empty or null name, and only while
        /// _lastMeasurementData is non-empty. MeasureNext sets that field to null on failure, so a
        /// failed measurement yields the all-null MeasurementData below.
        /// </summary>
        public ISpectroMeasurementData Measurement(string measurementName)
        {
            if (string.IsNullOrEmpty(measurementName) && !string.IsNullOrEmpty(_lastMeasurementData))
            {
                // When no Lab values are stored, "0,0,0" is used so that the split gives three
                // entries.
                if (string.IsNullOrEmpty(_lastLab65_10))
                {
                    _lastLab65_10 = "0,0,0";
                }

                return new MeasurementData(_lastMeasurementData.Split(','), _lastLab65_10.Split(','), _lastMeasurementDataSCE.Split(','), _lastMeasurementProperties);
            }

            return new MeasurementData(null, null, null, null);
        }

        /// <summary>
        /// Delegates to the name-based overload with an empty name, so it returns the same last
        /// measurement.
        /// </summary>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            return this.Measurement("");
        }

        public ISpectroFeatures Features
        {
            get
            {
                // Builds a new, fixed feature set on every get; the eight flags are positional
                // arguments of SpectroFeatures.
                return new SpectroFeatures(true, true, true, false, false, true, true, false);
            }
        }

        public XriteCi7Driver()
        {
        }

        private void SetCarmaMode()
        {
            _carmamode = _spectroParameters.CaRMAMode;
        }
        /// <summary>
        /// Loads messages and picture names before anything else, because error and instruction
        /// texts and pictureNames are used later in the flow. It then parses the green tile
        /// reference, loads the last calibration time and connects.
        /// </summary>
        protected override InitResult Initialize()
        {
            LoadMessages();
            SetPictureNames();
            _logEntries.Add(new LogVerboseEntry("INIT", "INIT", "Start initializing"));

            this.ClearState();

            // Reset before parsing, so a missing or malformed PlateCalRef from an earlier run no
            // longer enables the green tile stages.
            GreenTileRefValid = false;
            string[] sa;
            string s = _spectroParameters.PlateCalRef;
            if (!string.IsNullOrEmpty(s))
            {
                // Expects "L,a,b", for example "50.5,-30.2,12.0". Parts are parsed with the
                // invariant culture, so '.' is the decimal separator.
                sa = s.Split(',');
                if (sa != null && sa.Length == 3)
                {
                    bool bInvalidValue = false;
                    for (int i = 0; i < sa.Length; i++)
                    {
                        double dTmp = 0;
                        if (double.TryParse(sa[i], NumberStyles.Any, CultureInfo.InvariantCulture, out dTmp))
                        {
                            // Parts that parse are written even if a later part fails;
                            // GreenTileRefValid then stays false, so those values are not used for
                            // calibration.
                            GreenTileRef[i] = dTmp;
                        }
                        else
                        {
                            bInvalidValue = true;
                        }
                    }
                    if (!bInvalidValue)
                    {
                        GreenTileRefValid = true;
                    }
                }
            }

            // Reads the marker file's creation time into _lastCalib before connecting, because
            // DoInit ends with GetCalibrationsState, which uses it.
            this.GetLastCalibrationTime();

            // Stays CommunicationFailure if no attempt runs, for example when ConnectionTrials is
            // 0 or no serial ports are listed.
            InitResult result = InitResult.CommunicationFailure;


            if (_spectroParameters.AutoDetectPort)
            {
                // Scans the listed serial ports in order and stores each port number in
                // ConnectionDeviceId, which COMConnect turns into "COM" plus the number.
                foreach (SerialPortDescription sp in SerialPorts.Ports)
                {
                    for (int i = 0; i < _spectroParameters.ConnectionTrials; i++)
                    {
                        _spectroParameters.ConnectionDeviceId = sp.Number.ToString();
                        result = this.DoInit();
                        // Retrying the same port stops on any of these four results; only a result
                        // outside them would lead to another trial on this port.
                        if (result == InitResult.Success || result == InitResult.SuccessCalibrationRequired || result == InitResult.CommunicationFailure || result == InitResult.ExceptionError)
                        {
                            break;
                        }
                    }

                    // A port that reached the device, even one needing calibration, ends the scan
                    // and keeps its number in ConnectionDeviceId.
                    if (result == InitResult.Success)
                    {
                        break;
                    }
					else if (result == InitResult.SuccessCalibrationRequired)
					{
						break;
					}
                }
            }
            else
            {
                // With a fixed port, failures (including CommunicationFailure) are retried up to
                // ConnectionTrials times; only the two success results stop early.
                for (int i = 0; i < _spectroParameters.ConnectionTrials; i++)
                {
                    result = this.DoInit();
                    if (result == InitResult.Success || result == InitResult.SuccessCalibrationRequired)
                    {
                        break;
                    }
                }
            }
            // Flushes the log entries collected during all attempts.
            DumpLog();

            // Sets a generic NotConnected error only when no more specific error id was recorded
            // by the failed attempts.
            if (result != InitResult.Success && result != InitResult.SuccessCalibrationRequired && _lastErrorID <= 0)
            {
                SetErrorText("NotConnected");
            }

            return result;
        }


        /// <summary>
        /// Leaves _lastCalib unchanged when the file is missing, so the 12-hours-ago start value
        /// keeps calibration required. Errors are logged and swallowed.
        /// </summary>
        private void GetLastCalibrationTime()
        {
            try
            {
                string calFile = Path.Combine(GetSpectroFolder(), CALTIMEFILENAME);
                if (File.Exists(calFile))
                {
                    _lastCalib = File.GetCreationTime(calFile);
                }
            }
            catch (Exception ex)
            {
                ILogEntry logEntry = new LogInfoEntry("GetLastCalibrationTime", "Error", string.Format("Unable to get last calibration time: {0}{1}", Environment.NewLine, ex.Message));
                _logEntries.Add(logEntry);
                DumpLog();
            }
        }

        /// <summary>
        /// Stamps the marker file with the current time, by updating its creation time or by
        /// creating an empty file, and then re-reads it into _lastCalib. If anything throws, the
        /// error is logged and _lastCalib keeps its earlier value.
        /// </summary>
        private void SetLastCalibrationTime()
        {
            try
            {
                string calFile = Path.Combine(GetSpectroFolder(), CALTIMEFILENAME);
                if (File.Exists(calFile))
                {
                    File.SetCreationTime(calFile, DateTime.Now);
                }
                else
                {
                    // File.Create returns an open stream; disposing it at once releases the handle
                    // and leaves an empty file whose creation time is now.
                    File.Create(calFile).Dispose();
                }
                GetLastCalibrationTime();
            }
            catch (Exception ex)
            {
                ILogEntry logEntry = new LogInfoEntry("SetLastCalibrationTime", "Error", string.Format("Unable to set last calibration time: {0}{1}", Environment.NewLine, ex.Message));
                _logEntries.Add(logEntry);
                DumpLog();
            }
        }

        /// <summary>
        /// A setting counts as present only when a reply line, trimmed and lower-cased, equals the
        /// whole setting ignoring case. For example, the line "  -Mode=Dual" matches "-mode=dual",
        /// while "-mode=dual extra" does not.
        /// </summary>
        private bool ConfigSettingValid(string[] CFGResponse, string setting)
        {
            bool result = false;
            foreach (string cfg in CFGResponse)
            {
                if (cfg.Trim().ToLower() == setting.ToLower())
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs one initialisation attempt on the currently configured port. It connects if needed,
        /// then requires the config check and writes to succeed; identity, serial number and clock
        /// steps are best-effort. It ends with the calibration check, and any exception ends in
        /// ExceptionError after a disconnect.
        /// </summary>
        private InitResult DoInit()
        {
            // Sent after the config check; failures here are only logged as non-fatal.
            string[] cmds = 
            { 
                "button all -notify=off", 
                "netprofiler status=disable" 
            };

            // Required device settings. Each one is compared with the "config" reply and sent as
            // "config <setting>" only when its exact line is missing.
            string[] InitConfig =
            {
                "-mode=dual", 
                "-aperture=auto", 
                "-zoom=auto", 
                "-uv=d65", 
                "-flash=8",
                "-flashmode=min",
                "-wlen=10",
                "-led=auto",
                "-crc_on=false",
                "-sequence_on=false"
            };
            // Expected identity text, chosen from SpectroType; it stays empty for any other type,
            // in which case the identity check below reports a mismatch.
            string spectronameresponse = string.Empty; // identity

            _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Entering SpectroDriver.Init"));
            string sType = _spectroParameters.SpectroType;
            _logEntries.Add(new LogInfoEntry("INIT", "DOINIT", "Spectrotype=" + sType));
            switch (sType.ToUpper())
            {
                case "X-RITE COLORI7":
                    spectronameresponse = "Color i7";
                    break;
            }

            try
            {

                // Connect either completes the baud probe or leaves _myCom disconnected. A USB
                // class returns without connecting, so the Connected test below fails for it.
                if (_myCom == null || !_myCom.Connected)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Not connected yet"));
                    this.Connect();
                }

                if (_myCom.Connected)
                {
                    // Clears serial number and firmware before reading them, so a failed read
                    // leaves "Unknown" rather than values from an earlier device.
                    this.SetCarmaMode();
                    _serialNumber = "Unknown";
                    _firmware = "Unknown";
                    // Runs the LED sequence, which ends with "config -led=auto", before the config
                    // query, so that LED setting is already applied when config is read.
                    LedShow();
                    // First parse the returned configuration data and check if it needs to be set - then if it's not set, set it.
                    bool successConfigSettings = false;


                    // If the config query itself gets no prompted reply, successConfigSettings
                    // stays false and the attempt ends in CommunicationFailure.
                    if (ExecuteCommand("config"))
                    {
                        // Take a copy of the response record as issueing the following commands ...
                        // ... will replace it in the class structure ...
                        string[] currentResponse = new string[_lastSpectroResponseSplit.Length];
                        _lastSpectroResponseSplit.CopyTo(currentResponse, 0);

                        // Becomes false if any single config write fails, which fails the whole
                        // attempt.
                        bool savedifneeded = true;

                        foreach (string CFGCommand in InitConfig) // parse the settings from the init items, not the config results.
                        {
                            // now parse the reponses we originally obtained from the config call.
                            if (!this.ConfigSettingValid(currentResponse, CFGCommand))
                            {
                                _logEntries.Add(new LogVerboseEntry("INIT", "SPECTROCONFIGSETTINGS", "Sending : " + CFGCommand));
                                if (!this.ExecuteCommand("config " + CFGCommand))
                                {
                                    _logEntries.Add(new LogErrorEntry("INIT", "SPECTROCONFIGSETTINGS", "Setting : " + CFGCommand + " failed."));
                                    savedifneeded = false;
                                }
                            }
                            else
                            {
                                _logEntries.Add(new LogVerboseEntry("INIT", "SPECTROCONFIGSETTINGS", "Config Setting is " + CFGCommand));
                            }
                        }

                        if (savedifneeded == true)
                        {
                            successConfigSettings = true;
                        }
                    }

                    // if we've failed to get the current settings / set any required settings, 
                    // we cannot continue and the assumption is that the comport config is bad / device unavailable.
                    if (!successConfigSettings)
                    {
                        // Disconnects so the next trial or port starts from a fresh Connect.
                        SetErrorText("NotConnected");
                        _myCom.Disconnect();
                        return InitResult.CommunicationFailure;
                    }


                    // If we can get config settings, then proceed to issue further initialisation commands - if they're not successful, we just have to live with it
                    // so we don't check for success / error codes
                    for (int i = 0; i < cmds.Length; i++)
                    {
                        _logEntries.Add(new LogVerboseEntry("INIT", "SPECTROCONFIGSETTINGS", "Sending : " + cmds[i]));

                        if (!this.ExecuteCommand(cmds[i]))
                        {
                            _logEntries.Add(new LogErrorEntry("INIT", "SPECTROCONFIGSETTINGS", "Sending : " + cmds[i] + " failed (non fatal)."));
                        }
                    }

                    // obtain serialnumber and test on identity

                    if (ExecuteCommand("?"))
                    {
                        // The "?" reply is read as "identity:rest", with firmware being the text
                        // before the first space in rest. For "ABC:1.2.3 x" that gives identity
                        // "ABC" and firmware "1.2.3". A first line without ':' makes rtn[1] throw,
                        // which ends in the catch below as ExceptionError.
                        string[] rtn = _lastSpectroResponseSplit[0].Split(':');
                        string spectroIdentity = rtn[0];
                        string firmware = rtn[1].Split(' ')[0];

                        _firmware = firmware;
                        //instrument successfully connected, but of different make 

                        if (spectroIdentity != spectronameresponse)
                        {
                            _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Invalid spectro identity:" + spectroIdentity));
                            _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Software will continue to communicate"));
                        }
                    }
                    if (ExecuteCommand("r"))
                    {
                        // The first line of the "r" reply is taken as the serial number and also
                        // written back into the parameters.
                        _serialNumber = _lastSpectroResponseSplit[0];
                        _spectroParameters.SpectroSerialNumber = _serialNumber;
                    }
                    // Set the clock
                    string setclockcommand = "setclock date=";
                    // Uses the PC's local time, formatted as month/day/year and 24-hour time; the
                    // result of the clock command is not checked.
                    setclockcommand += System.DateTime.Now.ToString("MM/dd/yyyy");
                    setclockcommand += " time=";
                    setclockcommand += System.DateTime.Now.ToString("HH:mm:ss");
                    ExecuteCommand(setclockcommand);
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Spectro clock set using: " + setclockcommand));

                    // The attempt succeeds either way here; the calibration state only chooses
                    // between Success and SuccessCalibrationRequired.
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        return InitResult.Success;
                    }
                    else
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized but requires calibration"));
                        return InitResult.SuccessCalibrationRequired;
                    }
                }

                // Reached when Connect returned without an open connection, for example with a USB
                // class or after every baud rate failed.
                this.SetErrorText("NotConnected");
                _myCom.Disconnect();
                return InitResult.CommunicationFailure;
            }
            catch (Exception ex)
            {
                this.SetErrorText("NotConnectedException");
                this.LogException("INIT", "SETTINGS", "Init failed", ex);
                // Appends the inner exception's message, when present, directly after the outer
                // one, with no separator.
                _lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
                _myCom.Disconnect();
                return InitResult.ExceptionError;

            }
        }


        /// <summary>
        /// Finds the reply line that starts with the prefix built from the enum name, for example
        /// "status[sci]", and returns the text after it. The comparison lower-cases the line, and
        /// one character after the closing bracket is skipped. Returns empty when no line matches;
        /// when several match, the last one wins.
        /// </summary>
        private string GetMeasureResponse(MeasureResponses GetResponse)
        {
            string response = string.Empty;
            foreach (string s in _lastSpectroResponseSplit)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    string temp = GetResponse.ToString();
                    temp = temp.Replace("_", "[");
                    temp += "]";
                    // "data[sci]" does not match a line starting "datasum[sci]", because the sixth
                    // characters differ ('[' against 's'), so data and sum lines are told apart.
                    if (s.ToLower().StartsWith(temp))
                    {
                        int startpos = temp.Length + 1;
                        response = s.Substring(startpos);
                    }
                }
            }
            return response;
        }
        /// <summary>
        /// First step of a measurement. It refuses when GetCalibrationsState fails, which sends a
        /// fresh status query. Otherwise it sets stage 1 with the measure instruction and picture
        /// and returns RepetitionRequired, so the caller is expected to call MeasureNext next.
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            if (!this.GetCalibrationsState())
            {
                _lastError = "Measurement not possible: Spectro requires calibration";
                this.SetErrorText("MeasRqdCalib");
                return MeasureResult.Failure_InvalidCalibration;
            }

            _measureStage = 1;
            this.SetInstructionText("InstrMeas");
            // Picture ids are offsets from _basePictureID: +1 measure, +2 white (and green), +3
            // black.
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = this.pictureNames[0];
            if (_carmamode == true)
            {
                _lastInstructionShowOnly = true;
            }
            else
            {
                _lastInstructionShowOnly = false;
            }
            return MeasureResult.RepetitionRequired;
        }

        /// <summary>
        /// Takes the measurement only when MeasureStart left stage 1, and moves to stage 2 first. A
        /// second call without a new MeasureStart returns Failure_General.
        /// </summary>
        protected override MeasureResult MeasureNext()
        {
            if (_measureStage == 1)
            {
                _measureStage = 2;
                // Clears all stored results before the command, so a failed measurement never
                // leaves values from an earlier one.
                _lastMeasurementDataSCE = string.Empty;
                _lastMeasurementData = string.Empty;
                _lastMeasurementProperties = null;
                _lastLab65_10 = string.Empty;

                bool success = false;
                if (ExecuteCommand("fmeasure"))
                {
                    // SCE data is stored but only the SCI status line is checked; OperationSucces
                    // is character 7 of that line.
                    _lastMeasurementData = GetMeasureResponse(MeasureResponses.data_sci);
                    _lastMeasurementDataSCE = GetMeasureResponse(MeasureResponses.data_sce);
                    _lastStatusRecord = GetMeasureResponse(MeasureResponses.status_sci);
                    string operationSuccess = GetStatusValue(_lastStatusRecord, StatusData.OperationSucces);

                    // not sure where the following errors indicated in the XRITE User Manual, as a response to the measurement 
                    // command come from, but instructions ask us to check for them specifically
                    if (operationSuccess == "0")
                    {
                        // Holds at most 40 reflection values, one per comma-separated entry.
                        double[] dReflectionValues = new double[40];
                        string[] measValues = _lastMeasurementData.Split(',');


                        double dSumofReflectionValues = 0;
                        for (int cnt = 0; cnt < measValues.Length; cnt++)
                        {
                            dReflectionValues[cnt] = Convert.ToDouble(measValues[cnt], System.Globalization.CultureInfo.InvariantCulture);
                            dSumofReflectionValues += dReflectionValues[cnt];
                        }
                        // The sum is rounded to 3 decimals, away from zero on ties, and must equal
                        // the device's datasum value exactly. For example, 10.1234 + 20.0006 =
                        // 30.124 must match a datasum of 30.124.
                        dSumofReflectionValues = Math.Round(dSumofReflectionValues, 3, MidpointRounding.AwayFromZero);

                        double dSumofReflectionValuesCheck = Convert.ToDouble(GetMeasureResponse(MeasureResponses.datasum_sci), System.Globalization.CultureInfo.InvariantCulture);

                        if (dSumofReflectionValues == dSumofReflectionValuesCheck )
                        {
                            success = true;
                            // Status properties are decoded only after the checksum matches.
                            _lastMeasurementProperties = GetStatusData(_lastStatusRecord);
                        }
                        else
                        {

                            SetErrorText("MeasInvChecksum");
                        }
                    }
                    else // op fails ...
                    {
                        // A non-zero operation code selects an error text keyed by that code.
                        SetOperationError(operationSuccess);
                    }
                }
                else
                {
                    SetErrorText("MeasInvResponse");
                }

                if (success)
                {
                    return MeasureResult.Success;
                }
                // Nulling the data makes Measurement("") return the empty result instead of a
                // partial one.
                _lastMeasurementData = null;
                return MeasureResult.Failure_Measurement;
            }
            else
            {
                return MeasureResult.Failure_General;
            }
        }

        /// <summary>
        /// Decodes fourteen status flags into readable texts keyed by the StatusData member name.
        /// Returns null for a null or empty status record, so callers get no properties rather than
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, string> GetStatusData(string statusRecord)
        {
            Dictionary<string, string> statusData = null;
            if (!string.IsNullOrEmpty(statusRecord))
            {
                string statusval = string.Empty;
                statusData = new Dictionary<string, string>();

                statusval = GetStatusValueDescription(statusRecord, StatusData.AperturePlate);
                statusData.Add(StatusData.AperturePlate.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.ApertureZoomMatch);
                statusData.Add(StatusData.ApertureZoomMatch.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.BlackCalibration);
                statusData.Add(StatusData.BlackCalibration.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.ClockStatus);
                statusData.Add(StatusData.ClockStatus.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.DarkLimit);
                statusData.Add(StatusData.DarkLimit.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.LightLimit);
                statusData.Add(StatusData.LightLimit.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.MeasurementInitiator);
                statusData.Add(StatusData.MeasurementInitiator.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.MeasureMode);
                statusData.Add(StatusData.MeasureMode.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.NetProfilerStatus);
                statusData.Add(StatusData.NetProfilerStatus.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.OperationSucces);
                statusData.Add(StatusData.OperationSucces.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.SpecularComponent);
                statusData.Add(StatusData.SpecularComponent.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.UVFilter);
                statusData.Add(StatusData.UVFilter.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.WhiteCalibration);
                statusData.Add(StatusData.WhiteCalibration.ToString(), statusval);

                statusval = GetStatusValueDescription(statusRecord, StatusData.ZoomLens);
                statusData.Add(StatusData.ZoomLens.ToString(), statusval);

            }
            return statusData;
        }


        /// <summary>
        /// Builds the message key from "MeasFailOpFail" plus the device's code: code "5" gives
        /// "MeasFailOpFail5", while an empty code uses the bare key.
        /// </summary>
        private void SetOperationError(string OpStatus)
        { 

            if (string.IsNullOrEmpty(OpStatus))
            {
                SetErrorText("MeasFailOpFail");
            }
            else
            {
                SetErrorText("MeasFailOpFail" + OpStatus);
            }


        }

        /// <summary>
        /// Starts calibration at stage 1 by showing the white instruction; the device is not
        /// contacted until the next DoNext.
        /// </summary>
        private CalibrateResult CalibrateFirst()
        {
            _calibrationStage = 1;
            SetInstructionText("InstrCalWhite");
            _lastInstructionPictureID = _basePictureID + 2;
            _lastInstructionPicture = this.pictureNames[1];
            _lastInstructionShowOnly = false;
            return CalibrateResult.RepetitionRequired;
        }

        /// <summary>
        /// Moves _lastCalib back 12 hours so GetCalibrationsState reports calibration required
        /// regardless of the device flags. It also sends "whitecal", whose result is not checked.
        /// </summary>
        private void InvalidateCalibrationState()
        {
            _lastCalib = DateTime.Now - new TimeSpan(0, _maxcalibIntervalHours, 0, 0);
            ExecuteCommand("whitecal");
        }

        /// <summary>
        /// Each DoNext runs one stage and moves _calibrationStage ahead before sending its command,
        /// so after a failure the stage no longer points at the failed step; Calibrate(Begin)
        /// restarts at stage 1. Normal path: 1 white cal, 2 black prompt, 3 black cal, then either
        /// 4 to 6 (black reading check, white prompt, white reading check) or, with a valid green
        /// reference, 7 to 8 (green prompt, green dE2000 check). Only stages 6 and 8 return
        /// Success.
        /// </summary>
        private CalibrateResult CalibrateNext()
        {
            bool success = false;
            string instrMsg = string.Empty;
            switch (_calibrationStage)
            {
                case 1:
                    _calibrationStage = 2;
                    success = false;

                    if (ExecuteCommand("whitecal"))
                    {
                        // The whitecal reply's first line is read as a status line: character 7
                        // must be '0' (operation succeeded) and character 0 must be '1' (white
                        // calibrated).
                        instrMsg = _lastSpectroResponseSplit[0];

                        string whitecal = GetStatusValue(instrMsg, StatusData.OperationSucces);
                        // not sure where the following errors indicated in the XRITE User Manual, as a response to the calibration command, come from,
                        // but instructions ask us to check for them specifically
                        if (whitecal == "0") // success
                        {
                            whitecal = GetStatusValue(instrMsg, StatusData.WhiteCalibration);
                            if (whitecal == "1")
                            {
                                success = true;
                            }
                            else
                            {
                                SetErrorText("WhiteCalFail");
                            }
                        }
                        else
                        {
                            SetOperationError(GetStatusValue(instrMsg, StatusData.OperationSucces));
                        }
                    }
                    else
                    {
                        SetErrorText("WhiteCalFail");
                    }

                    if (success)
                    {
                        return CalibrateResult.RepetitionRequired;
                    }

                    return CalibrateResult.Failure_MeasurementFailed;
                // Instruction-only stage: switches to the black picture and waits for the next
                // DoNext.
                case 2:
                    _calibrationStage = 3;
                    this.SetInstructionText("InstrCalBlack");
                    _lastInstructionPictureID = _basePictureID + 3;
                    _lastInstructionPicture = this.pictureNames[2];
                    _lastInstructionShowOnly = false;
                    return CalibrateResult.RepetitionRequired;
                case 3:
                    _calibrationStage = 4;
                    instrMsg = string.Empty;
                    success = false;

                    if (ExecuteCommand("blackcal"))
                    {
                        // Same status layout as whitecal, but the calibrated flag checked is
                        // character 1.
                        instrMsg = _lastSpectroResponseSplit[0];
                        // not sure where the following errors indicated in the XRITE User Manual, as a response 
                        // to the calibration command, come from,
                        // but instructions ask us to check for them specifically
                        if (GetStatusValue(instrMsg, StatusData.OperationSucces) == "0")
                        {
                            if (GetStatusValue(instrMsg, StatusData.BlackCalibration) == "1")
                            {
                                success = true;
                            }
                            else
                            {
                                SetErrorText("BlackCalFail");
                            }
                        }
                        else
                        {
                            SetOperationError(GetStatusValue(instrMsg, StatusData.OperationSucces));
                        }
                    }
                    else
                    {
                        SetErrorText("BlackCalFail");
                    }

                    if (success)
                    {
                        if (GreenTileRefValid)
                        {
                            // Skips stages 4 to 6, so with a valid green reference the next DoNext
                            // runs the green prompt at stage 7.
                            _calibrationStage = 7;
                        }

                        return CalibrateResult.RepetitionRequired;
                    }

                    return CalibrateResult.Failure_MeasurementFailed;
                // Measures with the black target still in place and checks that readings 4 to 35
                // (zero-based) lie within -1 to 5, plus the rounded-sum checksum. A single reading
                // out of range fails the stage with the checksum message.
                case 4:
                    _calibrationStage = 5;
                    success = false;

                    if (ExecuteCommand("fmeasure"))
                    {
                        string measTmp = GetMeasureResponse(MeasureResponses.data_sci);
                        string statusTmp = GetMeasureResponse(MeasureResponses.status_sci);
                        // not sure where the following errors indicated in the XRITE User Manual, as a response 
                        // to the calibration command, come from,
                        // but instructions ask us to check for them specifically
                        double dmin = -1;
                        double dmax = 5;
                        bool bCheckValue = false;
                        if (GetStatusValue(statusTmp, StatusData.OperationSucces) == "0")
                        {
                            double[] dReflectionValues = new double[40];
                            string[] measValues = measTmp.Split(',');

                            double dSumofReflectionValues = 0;
                            // Readings 0 to 3 and any after 35 still count toward the sum but are
                            // not range-checked.
                            int firstReadingMustBeInRange = 4;
                            int lastReadingMustBeInRange = 35;

                            for (int cnt = 0; cnt < measValues.Length; cnt++)
                            {
                                dReflectionValues[cnt] = Convert.ToDouble(measValues[cnt], System.Globalization.CultureInfo.InvariantCulture);
                                dSumofReflectionValues += dReflectionValues[cnt];
                                // ... but check the ones 4 - 35
                                if ((cnt >= firstReadingMustBeInRange) && (cnt <= lastReadingMustBeInRange))
                                {
                                    if (dReflectionValues[cnt] < dmin || dReflectionValues[cnt] > dmax)
                                    {
                                        // set a flag for the overall range of values ...
                                        bCheckValue = true;
                                    }
                                }
                            }

                            dSumofReflectionValues = Math.Round(dSumofReflectionValues, 3, MidpointRounding.AwayFromZero);

                            double dSumofReflectionValuesCheck = Convert.ToDouble(GetMeasureResponse(MeasureResponses.datasum_sci), System.Globalization.CultureInfo.InvariantCulture);

                            if (dSumofReflectionValues == dSumofReflectionValuesCheck && !bCheckValue)
                            {
                                success = true;
                            }
                            else
                            {
                                SetErrorText("MeasInvChecksum");
                            }
                        }
                        else
                        {
                            SetOperationError(GetStatusValue(statusTmp, StatusData.OperationSucces));
                        }
                    }
                    else
                    {
                        SetErrorText("BlackCalMeasFail");
                    }
                    if (success)
                    {
                        return CalibrateResult.RepetitionRequired;
                    }
                    else
                    {
                        // A failed check here also invalidates the time-based state, so the
                        // device's own calibration flags alone cannot make GetCalibrationsState
                        // succeed.
                        InvalidateCalibrationState();
                        return CalibrateResult.Failure_MeasurementFailed;
                    }
                // Instruction-only stage: shows the white prompt again for the verification
                // reading.
                case 5:
                    _calibrationStage = 6;
                    this.SetInstructionText("InstrCalWhite");
                    _lastInstructionPictureID = _basePictureID + 2;
                    _lastInstructionPicture = this.pictureNames[1];
                    _lastInstructionShowOnly = false;
                    return CalibrateResult.RepetitionRequired;
                // Checks the white reading: readings 5 to 35 (zero-based) must lie within 75 to
                // 100, and the rounded sum must match datasum. For example, a reading of 74.9 at
                // position 10 fails even with a correct sum.
                case 6:
                    _calibrationStage = 7;
                    success = false;

                    if (ExecuteCommand("fmeasure"))
                    {
                        string measTmp = GetMeasureResponse(MeasureResponses.data_sci);
                        string statusTmp = GetMeasureResponse(MeasureResponses.status_sci);

                        // not sure where the following errors indicated in the XRITE User Manual, as a response 
                        // to the calibration command, come from,
                        // but instructions ask us to check for them specifically
                        if (GetStatusValue(statusTmp, StatusData.OperationSucces) == "0")
                        {

                            double dmin = 75;
                            double dmax = 100;
                            bool bCheckValue = false;

                            int firstReadingMustBeInRange = 5;
                            int lastReadingMustBeInRange = 35;

                            double[] dReflectionValues = new double[40];

                            // calculate total reflection value of these readings
                            string[] measValues = measTmp.Split(',');

                            double dSumofReflectionValues = 0;
                            for (int cnt = 0; cnt < measValues.Length; cnt++)
                            {
                                dReflectionValues[cnt] = Convert.ToDouble(measValues[cnt], System.Globalization.CultureInfo.InvariantCulture);
                                dSumofReflectionValues += dReflectionValues[cnt];
                                if ((cnt >= firstReadingMustBeInRange) && (cnt <= lastReadingMustBeInRange))
                                {
                                    if (dReflectionValues[cnt] < dmin || dReflectionValues[cnt] > dmax)
                                    {
                                        // set a flag for the overall range of readings ...
                                        bCheckValue = true;

                                    }
                                }
                            }
                            dSumofReflectionValues = Math.Round(dSumofReflectionValues, 3, MidpointRounding.AwayFromZero);

                            double dSumofReflectionValuesCheck = Convert.ToDouble(GetMeasureResponse(MeasureResponses.datasum_sci), System.Globalization.CultureInfo.InvariantCulture);

                            if (dSumofReflectionValues == dSumofReflectionValuesCheck && !bCheckValue)
                            {
                                success = true;
                            }
                            else
                            {
                                SetErrorText("MeasInvChecksum");
                            }
                        }
                        else
                        {
                            SetOperationError(GetStatusValue(statusTmp, StatusData.OperationSucces));
                        }
                    }
                    else
                    {
                        SetErrorText("WhiteCalMeasFail");
                    }
                    if (success)
                    {
                        // Only success here, or at stage 8, refreshes the marker file and
                        // _lastCalib, starting a new 12-hour window.
                        SetLastCalibrationTime();
                        return CalibrateResult.Success;
                    }
                    else
                    {
                        InvalidateCalibrationState();
                        return CalibrateResult.Failure_MeasurementFailed;
                    }
                // Instruction-only stage for the green tile. It reuses the white picture and id
                // (+2), with the InstrCalGreen text.
                case 7:
                    _calibrationStage = 8;
                    this.SetInstructionText("InstrCalGreen");
                    _lastInstructionPictureID = _basePictureID + 2;
                    _lastInstructionPicture = this.pictureNames[1];
                    _lastInstructionShowOnly = false;
                    return CalibrateResult.RepetitionRequired;
                // Converts the SCI reflections to XYZ and then Lab with the shared calculator,
                // compares them with GreenTileRef by dE2000, and accepts differences up to
                // GreenTileDEMax. The Lab, reference and difference are logged.
                case 8:
                    _calibrationStage = 9;
                    success = false;

                    if (ExecuteCommand("fmeasure"))
                    {
                        string measTmp = GetMeasureResponse(MeasureResponses.data_sci);
                        string statusTmp = GetMeasureResponse(MeasureResponses.status_sci);

                        // not sure where the following errors indicated in the XRITE User Manual, as a response 
                        // to the calibration command, come from,
                        // but instructions ask us to check for them specifically
                        if (GetStatusValue(statusTmp, StatusData.OperationSucces) == "0")
                        {
                            try
                            {
                                // MeasurementData is built with placeholder Lab "0,0,0" only to
                                // get the start wavelength, interval and reflections from the raw
                                // values.
                                MeasurementData mdTmp = new MeasurementData(measTmp.Split(','), new string[] { "0", "0", "0" }, null, null);
                                // The end wavelength is start + interval * (count - 1). For
                                // example, start 400, interval 10 and 31 reflections give 700.
                                _calculator.SetReflectionGeometry(mdTmp.StartWavelength, mdTmp.WavelengthInterval, mdTmp.StartWavelength + (mdTmp.WavelengthInterval * (mdTmp.Reflections.Length - 1)));
                                double[] labMeas = new double[3];
                                _calculator.GetXYZFromReflections(mdTmp.Reflections, ref labMeas);
                                double[] measurementTileLab = new double[3];
                                _calculator.GetLabFromXYZ(labMeas, ref measurementTileLab);

                                ILogEntry logEntry = new LogInfoEntry("Green Tile", "Reference", string.Format("L {0}, a {1}, b {2}, MaxdE2000 {3}", GreenTileRef[0], GreenTileRef[1], GreenTileRef[2], GreenTileDEMax));
                                _logEntries.Add(logEntry);

                                logEntry = new LogInfoEntry("Green Tile", "Measurement", measTmp);
                                _logEntries.Add(logEntry);

                                logEntry = new LogInfoEntry("Green Tile", "Lab-D65-10", string.Format("L {0}, a {1}, b {2}", measurementTileLab[0], measurementTileLab[1], measurementTileLab[2]));
                                _logEntries.Add(logEntry);


                                double dE2000 = 0;
                                _calculator.GetdE2000FromLab(measurementTileLab, GreenTileRef, ref dE2000);
                                if (dE2000 <= GreenTileDEMax)
                                {
                                    success = true;
                                }

                                logEntry = new LogInfoEntry("Green Tile", "Difference", string.Format("dE2000 {0} within tolerance={1}", dE2000, success));
                                _logEntries.Add(logEntry);

                                DumpLog();

                            }
                            catch
                            {

                            }
                            // Any exception in the conversion leaves success false, so it is
                            // reported as GreenCalFail like an out-of-tolerance result.
                            if (!success)
                            {
                                SetErrorText("GreenCalFail");
                            }
                        }
                        else
                        {
                            SetOperationError(GetStatusValue(statusTmp, StatusData.OperationSucces));
                        }
                    }
                    else
                    {
                        SetErrorText("MeasFailOpFail");
                    }

                    if (success)
                    {
                        SetLastCalibrationTime();
                        return CalibrateResult.Success;
                    }
                    else
                    {
                        InvalidateCalibrationState();
                        return CalibrateResult.Failure_MeasurementFailed;
                    }
            }
            // Reached for stage 0 (after a cancel) or any stage past 8.
            return CalibrateResult.Failure_General;
        }

        /// <summary>
        /// Parses exactly the first 31 comma-separated values with the invariant culture. Any extra
        /// values are ignored; fewer than 31, or one that fails to parse, gives an empty array.
        /// </summary>
        private double[] GetReflectionRawData(string refl)
        {
            string[] measValues = refl.Split(',');

            double[] reflvalues = new double[0];

            try
            {
                reflvalues = new double[31];
                for (int cnt = 0; cnt < 31; cnt++)
                {
                    reflvalues[cnt] = double.Parse(measValues[cnt], CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                reflvalues = new double[0];
            }

            return reflvalues;
        }

        /// <summary>
        /// True only when both arrays are non-null, non-empty and of equal length, and every sample
        /// lies within ±tolerancePct of the tile value as an absolute difference. For example, tile
        /// 50 with tolerance 2 accepts 48 to 52.
        /// </summary>
        private bool CmpReflectionRawData(double[] reflsamp, double[] refltile, double tolerancePct)
        {
            bool equalreflectance = false;
            double tolmax = 100;
            double tolmin = 0;


            if (reflsamp != null && reflsamp.Length != 0 && refltile != null && refltile.Length != 0 && refltile.Length == reflsamp.Length)
            {
                equalreflectance = true;
                bool outofspec = false;
                for (int i = 0; i < reflsamp.Length; i++)
                {
                    double min = refltile[i] - tolerancePct;
                    double max = refltile[i] + tolerancePct;

                    if (!(reflsamp[i] >= min && reflsamp[i] <= max))
                    {
                        outofspec = true;
                    }

                    double diff = reflsamp[i] - refltile[i];
                    if (tolmax > diff)
                    {
                        tolmax = diff;
                    }

                    if (tolmin < diff)
                    {
                        tolmin = diff;
                    }
                }

                if (outofspec)
                {
                    equalreflectance = false;
                }
            }

            return equalreflectance;
        }

        /// <summary>
        /// Resets the stage to 0 so a later DoNext falls through to Failure_General until Begin
        /// starts again.
        /// </summary>
        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;
            return CalibrateResult.Aborted;
        }

        #endregion

        /// <summary>
        /// Creates the connection device and dispatches on its class. Both serial classes run the
        /// baud probe, and their return value is true even if the probe fails, so callers test
        /// _myCom.Connected instead. USB returns false without opening anything, and any other
        /// class throws.
        /// </summary>
        private bool Connect()
        {
            CreateConnectionDevice();

            if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
            {
                IsComport2 = false;
                this.COMConnect();
                return true;
            }
            else
            {
                if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort2)
                {
                    IsComport2 = true;
                    this.COMConnect();
                    return true;
                }
                else if (_myCom.DeviceClass == ConnectionDeviceClasses.Usb)
                {
                    return false;
                }
            }
            throw new SpectroDriverException("Unknown connection class selected");
        }
        /// <summary>
        /// Opens the connection with its current parameters and no baud probing.
        /// </summary>
        private void USBConnect()
        {
            this._myCom.Connect(); // via library
        }

        /// <summary>
        /// Sets fixed serial parameters (8N1, 1000 ms timeout, RTS enabled, CTS output flow), then
        /// tries each baud rate in order until a "status" command gets a prompted reply. Returns
        /// true on the first one that answers. An exception from Connect is rethrown and ends the
        /// probe; a failed wake-up disconnects and moves to the next rate.
        /// </summary>
        private bool COMConnect()
        {
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "ConnectComport entered"));

            int[] baudRates = { 38400, 9600, 19200, 4800, 2400, 1200, 600, 300 };
            // Paired with baudRates by index. All of them are below the 10000 ms floor in
            // ExecuteCommand, so commands still wait up to 10 s.
            int[] _defaultWaitTimes = { 50, 50, 25, 100, 200, 400, 900, 1600 };
            int startBuadRate = baudRates[0];

            // The timeout value set here is read back by ExecuteCommand as its poll interval on
            // the ComPort class.
            _myCom.ConnectionParameters["port"] = "COM" + _spectroParameters.ConnectionDeviceId;
            _myCom.ConnectionParameters["baudrate"] = startBuadRate.ToString();
            _myCom.ConnectionParameters["databits"] = "8";
            _myCom.ConnectionParameters["parity"] = "NONE";
            _myCom.ConnectionParameters["stopbits"] = "1";
            _myCom.ConnectionParameters["timeout"] = "1000";
            _myCom.ConnectionParameters["outxonxoff"] = "false";
            _myCom.ConnectionParameters["inxonxoff"] = "false";
            _myCom.ConnectionParameters["rtscontrol"] = "RTS_CONTROL_ENABLE";
            _myCom.ConnectionParameters["outxctsflow"] = "true";            

            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[port] " + _myCom.ConnectionParameters["port"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[baudrate] " + _myCom.ConnectionParameters["baudrate"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[databits] " + _myCom.ConnectionParameters["databits"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[parity] " + _myCom.ConnectionParameters["parity"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[stopbits] " + _myCom.ConnectionParameters["stopbits"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[timeout] " + _myCom.ConnectionParameters["timeout"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[outxonxoff] " + _myCom.ConnectionParameters["outxonxoff"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[inxonxoff] " + _myCom.ConnectionParameters["inxonxoff"].ToString()));

            for (int i = 0; i < baudRates.Length; i++)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baudRates[i].ToString()));
                //change baud rate
                _myCom.ConnectionParameters["baudrate"] = baudRates[i];
                try
                {                    
                    _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Connected " + _myCom.Connected.ToString()));
                    _myCom.Connect();
                    _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Connected " + _myCom.Connected.ToString()));
                }
                catch (Exception e)
                {
                    _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", e.Message));
                    throw e;
                }


                try
                {
                    // Keeps the wait time of the rate being tried, so after a successful return
                    // _defaultWaitTime belongs to the baud rate found.
                    this._defaultWaitTime = _defaultWaitTimes[i];
                    int currentBaudRate = baudRates[i];
                    int oldBaudRate = startBuadRate;

                    _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Waking the Spectro"));

                    if (_myCom.Connected)
                    {
                        if (this.WakeUpSpectro())
                        {
                            _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Baudrate " + baudRates[i]));
                            return true;
                        }
                        else
                        {                        
                            _myCom.Disconnect();
                        }
                    }
                    else
                    {
                        _myCom.Disconnect();
                    }
                }
                catch (Exception e)
                {                    
                    _myCom.Disconnect();
                    _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Wake up exception: " + e.Message));                    
                }
            }       

            // Logs the last error, spectro error and raw reply from the final attempt to help
            // diagnose a failed probe.
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed"));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastError: " + _lastError));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroError: " + _lastSpectroError));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroResponse: " + _lastSpectroResponse));
            DumpLog();
            return false;
        }



        /// <summary>
        /// A "status" command that returns the prompt proves the device answers at the current baud
        /// rate. The 5000 ms requested is raised to 10000 ms inside ExecuteCommand.
        /// </summary>
        private bool WakeUpSpectro()
        {
            int timeout = 5000;
            if (ExecuteCommand("status", timeout))
            {
                return true;
            }
            return false;
        }

        private bool ExecuteCommand(string command)
        {
            return ExecuteCommand(command, _defaultWaitTime, false);
        }
        private bool ExecuteCommand(string command, int WaitTime)
        {
            return ExecuteCommand(command, WaitTime, false);
        }
        /// <summary>
        /// Sends one command and polls until the reply contains "\n&gt;" or the wait runs out. The
        /// wait is at least 10000 ms. The poll interval is 200 ms for ComPort2, otherwise the
        /// "timeout" parameter (1000 ms), so a silent device costs about 10 polls of 1000 ms or 50
        /// polls of 200 ms. Returns true only when the prompt was seen; ForceWait has no effect on
        /// the flow.
        /// </summary>
        private bool ExecuteCommand(string command, int waitTime, bool ForceWait)
        {
            bool responseAccepted = false;
            if(waitTime < 10000)
            {
                waitTime = 10000;
            }
            _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Sending: " + command));
            _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "WAITTIME", waitTime.ToString()));
            // Clears all stored reply fields first, so a failed call leaves
            // _lastSpectroResponseSplit null and never shows an older reply.
            _lastSpectroResponse = string.Empty;
            _lastSpectroRawResponse = string.Empty;
            _lastSpectroResponseSplit = null;

            if (!string.IsNullOrEmpty(command))
            {
                // Appends CR and LF only to a non-empty command.
                command += CR.ToString();
                command += LF.ToString();
            }

            string prompt = "\n>";
            string response = string.Empty;

            _myCom.WriteData(command);
            int WaitTimeRemaining = waitTime;
            string timeoutVal = Convert.ToString(_myCom.ConnectionParameters["timeout"]);
            int pollDelay = 200;
            if(!IsComport2)
            {
                pollDelay = Convert.ToInt32(timeoutVal); 
            }
            // Makes sure at least one poll happens even if the wait were shorter than the poll
            // interval.
            if (WaitTimeRemaining < pollDelay)
            {
                WaitTimeRemaining = pollDelay;
            }            

            int totalWaittime = 0;

            do
            {
                Thread.Sleep(pollDelay);
                totalWaittime += pollDelay;
                try
                {
                    
                    string buffer = _myCom.ReadData();

                    if (!string.IsNullOrEmpty(buffer))
                    {                        
                        // Comport2 does not need to concatenate, as it will only  accumulate readback 
                        if(!IsComport2)
                        {
                            // For ComPort, each read is appended to what was gathered; for
                            // ComPort2, each read replaces it, so the prompt must appear in the
                            // latest read.
                            response += buffer;
                        }
                        else
                        {
                            response = buffer;
                        }
                        // Check for the prompt, in which case we know that we've completed.
                        if (response.Contains(prompt))
                        {
                            responseAccepted = true;
                            // Ends the loop after this pass; the subtraction below then takes the
                            // remaining wait below zero.
                            WaitTimeRemaining = 0;
                        }
                    }
                }
                catch
                {
                }
                WaitTimeRemaining -= pollDelay;
            } while (WaitTimeRemaining > 0);




            _lastSpectroRawResponse = response;
            if (!string.IsNullOrEmpty(response))
            {
                // CRs are removed and the reply is split on LF, so each element is one line, and
                // the prompt ends up as a final ">" element.
                response = response.Replace("\r", "");
                _lastSpectroResponseSplit = response.Split(LF);
            }

            DumpLog();
            try
            {
                // flush input
                if (IsComport2)
                {
                    // For ComPort2, a null write follows each command, with any exception ignored.
                    _myCom.WriteData(null);
                }
            }
            catch { }


            // A true result guarantees a non-empty reply, so callers may read
            // _lastSpectroResponseSplit[0] after checking it.
            return responseAccepted;
        }

        /// <summary>
        /// Turns all LEDs off, lights eight of them one by one 50 ms apart, then hands LED control
        /// back with "config -led=auto". No command result here is checked.
        /// </summary>
        private void LedShow()
        {
            bool reset = false;
            reset = true;
            ExecuteCommand("led all -state=off");
            foreach (int led in new int[] { 22, 21, 23, 20, 7, 6, 19, 5 })
            {
                string command = "led " + led.ToString() + " -state=on";
                ExecuteCommand(command);
                System.Threading.Thread.Sleep(50);
            }


            if (reset)
            {
                ExecuteCommand("config -led=auto");
            }

        }

        /// <summary>
        /// Reports calibrated only when the status line shows black and white calibration (both
        /// flags '1') and fewer than 12 hours have passed since _lastCalib. For example, a last
        /// calibration 11.9 hours ago passes, while one at 12.0 hours fails.
        /// </summary>
        protected override bool GetCalibrationsState()
        {
            bool result = true;

            // Clearing the cache makes CalibBlackNeeded send a fresh "status", and
            // CalibWhiteNeeded then reuses that same line.
            _lastStatusRecord = null;
            result = this.CalibBlackNeeded();
            // The black check already ran above, so the white check is also evaluated before both
            // results are combined.
            if (this.CalibWhiteNeeded() | result)
            {
                return false;
            }
            // also check if any timeout is defined ...
            TimeSpan t = DateTime.Now.Subtract(_lastCalib);
            if (t.TotalHours >= _maxcalibIntervalHours)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True unless character 1 of the status line is '1'. A failed status query caches an empty
        /// line, which reads as calibration needed.
        /// </summary>
        private bool CalibBlackNeeded()
        {
            bool result = true;
            if (string.IsNullOrEmpty(_lastStatusRecord))
            {
                GetStatus();
            }
            if (GetStatusValue(_lastStatusRecord, StatusData.BlackCalibration) == "1")
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same as the black check, using character 0 of the status line.
        /// </summary>
        private bool CalibWhiteNeeded()
        {
            bool result = true;
            if (string.IsNullOrEmpty(_lastStatusRecord))
            {
                GetStatus();
            }
            if (GetStatusValue(_lastStatusRecord, StatusData.WhiteCalibration) == "1")
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the single character at the member's numeric position, or empty when the line is
        /// too short. For example, OperationSucces (7) on "11230000..." returns "0". A null line is
        /// not handled, so callers pass a fetched or empty string.
        /// </summary>
        private string GetStatusValue(string CurrentStatusData, StatusData StatusType)
        {
            if (CurrentStatusData.Length > (int)StatusType)
            {
                return CurrentStatusData.Substring((int)StatusType, 1);
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns a 'human readable' string indicating the status of a single item of interest for the given status string.
        /// </summary>
        /// <param name="CurrentStatusData">Current value of the General Purpose Status String</param>
        /// <param name="StatusType">A specific index within the GP Status to identify.</param>
        /// <returns></returns>
        private string GetStatusValueDescription(string CurrentStatusData, StatusData StatusType)
        {
           
            // Codes not listed for a flag keep this default with the raw character appended, for
            // example "Unknown Value: 2" for ApertureZoomMatch; an empty value gives just "Unknown
            // Value: ".
            string result = "Unknown Value: ";
            string stValue = GetStatusValue(CurrentStatusData, StatusType);
            result += stValue;

            switch(StatusType)
            {
                case StatusData.AperturePlate:

                    switch(stValue)
                    {
                        case "0":
                            result = "LAV";
                            break;
                        case "1":
                            result = "MAV";
                            break;
                        case "2":
                            result = "SAV";
                            break;
                        case "3":
                            result = "17mm";
                            break;
                        case "4":
                            result = "Transmission";
                            break;
                        case "5":
                        case "6":
                            result = "Reserved";
                            break;
                        case "7":
                        result = "No plate installed";
                            break;
                    }


                    break;

                case StatusData.ApertureZoomMatch:
                    switch(stValue)
                    {
                        case "0":
                            result = "Aperture and area-of-view match";
                            break;
                        case "1":
                            result = "over-illumination condition exists";
                            break;
                        case "3":
                            result = "unknown aperture plate is in place";
                            break;
                        case "4":
                            result = "unknown area-of-view position";
                            break;
                        case "7":
                            result = "LAV aperture plate used in direct or total transmission";
                            break;
                        case "8":
                            result = "illegal area-of-view position";
                            break;
                        case "9":
                            result = "illegal apearture plate is in place";
                            break;
                    }
                    break;

                case StatusData.WhiteCalibration:
                case StatusData.BlackCalibration:
                    switch(stValue)
                    {
                        case "1":
                            result = "Calibrated";
                            break;
                        case "9":
                            result = "un-Calibrated";
                            break;
                    }
                    break;

                case StatusData.ClockStatus:
                    switch(stValue)
                    {
                        case "0":
                        result = "Clock has been set";
                            break;
                        case "1":
                        result = "Clock has not been set";
                            break;
                    }
                    break;
                case StatusData.DarkLimit:
                    switch(stValue)
                    {
                        case "0":
                        result = "Success";
                        break;
                        case "1":
                        result = "Too High";
                            break;
                    }
                    break;
                case StatusData.LightLimit:
                    switch(stValue)
                    {
                        case "0":
                            result = "Success";
                            break;
                        case "1":
                            result = "Too Low";
                            break;
                    }
                    break;
                case StatusData.MeasurementInitiator:
                    // Compared in upper case, so letter codes match either case; the digits name
                    // the button that triggered the measurement.
                    switch(stValue.ToUpper())
                    {
                        case "B":
                            result = "black calibrate command";
                            break;
                        case "C":
                            result = "config or other command";
                            break;
                        case "M":
                            result = "measure command";
                            break;
                        case "R":
                            result = "recalled measurement";
                            break;
                        case "S":
                            result = "status command";
                            break;
                        case "T":
                            result = "trigger command (before a button is pressed)";
                            break;
                        case "W":
                            result = "white calibration command";
                            break;
                        case "0":
                            result = "standard button (trigger command)";
                            break;
                        case "1":
                            result = "trial button (trigger command)";
                            break;
                        case "2":
                            result = "preview button (trigger command)";
                            break;
                    }
                    break;
                case StatusData.MeasureMode:
                    switch(stValue)
                    {
                        case "1":
                            result = "Reflection SCE";
                        break;
                        case "2":
                            result = "Reflection SCI";
                            break;
                        case "3":
                            result = "Reflection Dual (SCE and SCI)";
                            break;
                        case "4":
                            result = "Transmission Total";
                            break;
                        case "5":
                            result = "Transmission Direct";
                            break;
                        case "6":
                            result = "Transmission Haze";
                            break;
                    }
                    break;
                case StatusData.NetProfilerStatus:

                    switch(stValue)
                    {
                        case "0":
                            result = "A NetProfiler profile is not loaded, but the instrument is in a mode that would use the profile if one was loaded";
                            break;
                        case "1":
                            result = "NetProfiler Active (loaded, enabled and not expired)";
                            break;
                        case "2":
                            result = "NetProfiler Expired (loaded, enabled and otherwise active)";
                            break;
                        case "3":
                            result = "NetProfiler Expired, but not Enabled (but loaded)";
                            break;
                        case "4":
                            result = "NetProfiler Expired Active, but not Enabled, and instrument is not in a mode that can use NetProfiler (but loaded)";
                            break;
                        case "5":
                            result = "NetProfiler Expired, but instrument is not in a mode that can use NetProfiler (but loaded and enabled)";
                            break;
                        case "6":
                            result = "A NetProfiler profiler is not loaded, and the instrument is not in a mode that would use the profile even if one was loaded";
                            break;
                        case "7":
                            result = "NetProfiler not Active and not Enabled (loaded, and not expired, but instrument is not in a mode that can use NetProfiler)";
                            break;
                        case "8":
                            result = "NetProfiler not Active (loaded, enabled, and not expired, but instrument is not in a mode that can use NetProfiler)";
                            break;
                        case "9":
                            result = "NetProfiler not Enabled (loaded, not expired, and would otherwise be active)";
                            break;
                            
                    }

                    break;

                case StatusData.OperationSucces:
                    switch(stValue)
                    {
                        case "0":
                            result = "success";
                            break;
                        case "1":
                            result = "recalled measurement data is not available";
                            break;
                        case "2":
                            result = "triggered measurement was aborted";
                            break;
                        case "3":
                            result = "the configured number of flashes is more than what was used most recently to calibrate";
                            break;
                        case "4":
                            result = "illegal aperture plate or area-of-view combination";
                            break;
                        case "5":
                            result = "whitecal failed because light levels were too low";
                            break;
                        case "6":
                            result = "blackcal failed because light levels were too high";
                            break;
                        case "7":
                            result = "blackcal failed because unit was not white calibrated";
                            break;
                        case "8":
                            result = "measure, whitecal, or blackcal failed because CCD was saturated";
                            break;
                        case "9":
                            result = "measure failed because unit was not calibrated";
                            break;
      
                    }
                    break;
                case StatusData.SpecularComponent:

                switch(stValue)
                    {
                    case "0":
                        result = "SCI";
                        break;
                    case "1":
                        result = "SCE, Total, Direct or Haze";
                        break;
                    case "2":
                        result = "Dual (both SCI and SCE will be returned)";
                        break;
                    }
                    break;
                case StatusData.UVFilter:
                    // Codes 2 to 7 share one text that includes the raw code.
                    switch(stValue)
                    {
                        case "0":
                            result = "D65";
                            break;
                        case "1":
                            result = "UV Excluded";
                        break;
                        case "2":
                        case "3":
                        case "4":
                        case "5":
                        case "6":
                        case "7":
                            result = "User adjusted positions (" + stValue + ")";
                            break;
                    }
                    break;
                case StatusData.ZoomLens:
                    // Compared in upper case. 0 to 7 are reflection positions, 8 to F transmission
                    // positions, and G to V user settings, with reserved and user codes including
                    // the raw character.
                    switch(stValue.ToUpper())
                    {
                        case "0":
                            result = "Reflection LAV";
                            break;
                        case "1":
                            result = "Reflection MAV";
                            break;
                        case "2":
                            result = "Reflection SAV";
                            break;
                        case "3":
                            result = "Reflection 17mm";
                            break;
                        case "4":
                        case "5":
                        case "6":
                        case "7":
                            result = "Reflection reserved (" + stValue + ")";
                            break;
                        case "8":
                            result = "Transmission LAV";
                            break;
                        case "9":
                            result = "Transmission MAV";
                            break;
                        case "A":
                            result = "Transmission SAV";
                            break;
                        case "B":
                            result = "Transmission 17mm";
                            break;
                        case "C":
                        case "D":
                        case "E":
                        case "F":
                            result = "Transmission reserved (" + stValue + ")";
                            break;
                        case "G":
                        case "H":
                        case "I":
                        case "J":
                        case "K":
                        case "L":
                        case "M":
                        case "N":
                        case "O":
                        case "P":
                        case "Q":
                        case "R":
                        case "S":
                        case "T":
                        case "U":
                        case "V":
                            result = "User Settings (" + stValue + ")";
                            break;
                    }                 
                break;
            }


            return result;
        }

        /// <summary>
        /// Sends "status" and caches its first reply line in _lastStatusRecord, or an empty string
        /// when the command fails, so later flag reads see "needs calibration" rather than a stale
        /// line.
        /// </summary>
        private string GetStatus()
        {
            string result = string.Empty;
            if (ExecuteCommand("status"))
            {
                result = _lastSpectroResponseSplit[0];
            }
            _lastStatusRecord = result;
            return result;
        }

        /// <summary>
        /// Creates a resource manager for the "MessagesCI7" resources in this driver's namespace
        /// within this assembly; texts are looked up from it later, when messages are set.
        /// </summary>
        private void LoadMessages()
        {
            Assembly asm = GetType().Assembly;
            string messagesResourceName = "MessagesCI7";
            _messageManager = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_CI7_Driver." + messagesResourceName, asm);
        }
        /// <summary>
        /// Points pictureNames at the fixed bitmap array, which MeasureStart and the calibration
        /// stages read by index.
        /// </summary>
        private void SetPictureNames()
        {
            pictureNames = XR_CI7_pictures;
        }
        /// <summary>
        /// Returns the text from the last '&lt;' to the last '&gt;', brackets included, for example
        /// "&lt;12&gt;" from "ok &lt;12&gt; x". Returns empty when there is no '&lt;' or when the
        /// last '&gt;' does not come after it.
        /// </summary>
        private string ExtractErrorCode(string buffer)
        {
            int start = buffer.LastIndexOf("<");
            if (start == -1)
            {
                return "";
            }
            int end = buffer.LastIndexOf(">");
            if (start >= end)
            {
                return "";
            }
            return buffer.Substring(start, end - start + 1);
        }
    }
}
