/*
 * Drives a serially connected spectrophotometer with text commands and maps its replies onto the
 * staged ISpectroDriver workflows for initialising, clearing records, calibrating and measuring.
 * Every exchange goes through ExecuteCommand, which writes the command with a CR and reads until a
 * '>' or "ok" appears. It then strips line endings and prompts and leaves the outcome in
 * _lastSpectroResponse or _lastSpectroError for the caller to read at once. Initialize runs
 * DoInit, which connects through Connect, ConnectComport and the WakeUpSpectro handshakes and then
 * writes setup values back. Calibration and measurement are state machines in which callers repeat
 * Calibrate(SecondWait) or MeasureNext, and _calibrationStage or _measureStage picks the next
 * step.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Reflection;

using JaltaVan.Valviza.Devices.Communications;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.SPM_GMCE2180_Driver;
using I = JaltaVan.Valviza.Devices.Interop;
using L = JaltaVan.Valviza.Devices.Logging;


namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTH_Driver
{
    internal class GmCeXthDriver : SPM_Gretachmacbeth_Driver, ISpectroDriver
    {
        #region Private fields
        /// <summary>
        /// Set by the quick WakeUpSpectro() when neither a "v" reply nor a positive line status
        /// arrives, after which DoInit reports RuntimeError instead of NotConnected. Nothing here
        /// resets it to false, so it stays set for the life of the instance.
        /// </summary>
        bool _noDevice = false;
        #endregion Private fields

        //------------------------------------------------------------------------
        // ISpectroDriver interface
        //------------------------------------------------------------------------
        #region ISpectroDriver Interface

        /// <summary>
        /// Spectro detects calibration tile, no need to supply calibration status
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Clear database of Spectro. User must be informed when this operation will fail!
        /// </summary>
        public new DBClearResult DBClear(DBClearStage stage)
        {
            // Clearing is a two-call protocol. FirstWait only shows a wake-up prompt and asks for
            // a second stage, SecondWait does the deleting, and Cancel just reports the abort. Any
            // other stage value ends at the NoDeviceConnected return at the bottom.
            if (stage == DBClearStage.Cancel)
            {
                return DBClearResult.UserAborted;
            }
            if (stage == DBClearStage.FirstWait)
            {
                SetInstructionText("InstrWakeup");
                _lastInstructionPictureID = _basePictureID;
                _lastInstructionPicture = "";
                _lastInstructionShowOnly = true;
                return DBClearResult.SecondStageNeeded;
            }
            if (stage == DBClearStage.SecondWait)
            {
                // The quick wake-up sends a single "v", and when it fails it also sets _noDevice.
                if (!WakeUpSpectro())
                {
                    SetErrorText("NotConnected");
                    _logEntries.Add(new L.LogErrorEntry("DBClear", "FAILED", "Spectro did not wake up"));
                    DumpLog();
                    return DBClearResult.NoDeviceConnected;
                }

                // Each identification looks like "<record> S <name>" or "<record> T <name>", so
                // only the first token goes to DELREC. The loop stops at the first failing delete
                // without restoring earlier ones, and an empty list counts as success.
                foreach (string id in MeasurementIdentifications())
                {
                    string[] ids = id.Split(' ');
                    if (!ExecuteCommand("DELREC " + ids[0]))
                    {
                        SetErrorText(_lastSpectroError);
                        _logEntries.Add(new L.LogErrorEntry("DBClear", "FAILED", "Command DELREC Failed:" + _lastSpectroError));
                        DumpLog();
                        return DBClearResult.NoDeviceConnected;
                    }
                }
                _logEntries.Add(new Logging.LogInfoEntry("DBClear", "ENDED", "Spectro database successfully cleared"));
                DumpLog();
                return DBClearResult.Succes;
            }
            return DBClearResult.NoDeviceConnected;
        }


        /// <summary>
        /// Reset.
        /// 
        /// No need to reset; when calibration is required, indicate resetting or calibrating.
        /// </summary>
        public new ResetResult Reset(JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.ResetStage stage)
        {
            // The stage argument is not used, so the result depends only on RequiresCalibration().
            if (this.RequiresCalibration())
            {
                return ResetResult.UsingResettingOrCalbrating;
            }
            return ResetResult.Succes;
        }


        /// <summary>
        /// Builds identifications from two record lists. GETSLIST records get an "S" tag and
        /// GETTLIST records a "T" tag, each followed by the name GETNAME returns, e.g. "3 S
        /// &lt;name&gt;". Both lists are fetched with CR kept and split on '\r'.
        /// </summary>
        public string[] MeasurementIdentifications()
        {
            // A one-element "-1" placeholder adds no entries, because both loops below stop one
            // element short of the end.
            string[] sam = new string[1] { "-1" };
            string[] st = new string[1] { "-1" };

            // A reply starting with "-1" is treated like a failed command, as an empty list.
            if (ExecuteCommand("GETSLIST", true) && !_lastSpectroResponse.StartsWith("-1"))
            {
                sam = _lastSpectroResponse.Split('\r');
            }
            if (ExecuteCommand("GETTLIST", true) && !_lastSpectroResponse.StartsWith("-1"))
            {
                st = _lastSpectroResponse.Split('\r');
            }

            // Upper bound on the entry count: each split array minus its last element. Example:
            // "3\r5\r" splits to {"3","5",""} and gives 2 slots, while a placeholder gives 0.
            string[] ids = new string[sam.Length - 1 + st.Length - 1];
            // Two placeholders give 1 + 1 = 2, so this is true only if at least one list was read.
            if ((sam.Length + st.Length) > 2)
            {
                int c = 0;
                for (int i = 0; i < sam.Length - 1; i++)
                {
                    // Entries equal to "-1", or whose GETNAME fails, are skipped and leave slots
                    // unused. GETNAME runs without leaveCR, so names carry no line breaks.
                    if (sam[i] != "-1" && ExecuteCommand("GETNAME " + sam[i], false))
                    {
                        ids[c++] = sam[i] + " S " + _lastSpectroResponse;
                    }
                }
                for (int i = 0; i < st.Length - 1; i++)
                {
                    if (st[i] != "-1" && ExecuteCommand("GETNAME " + st[i], false))
                    {
                        ids[c++] = st[i] + " T " + _lastSpectroResponse;
                    }
                }
                // Drops the unused slots, so the array holds exactly the entries that got a name.
                Array.Resize(ref ids, c);
                return ids;
            }
            return new string[0];
        }


        /// <summary>
        /// Calibrate
        /// First part: start calibrate.
        /// Second  part: get zero, wait for calibratie (first white), then wait for black then finish.
        /// </summary>
        /// <returns></returns>
        public new CalibrateResult Calibrate(CalibrationStage stage)
        {
            // Cancel is handled before the connection check, so the stage counter is reset even
            // when no device answers.
            if (stage == CalibrationStage.Cancel)
            {
                return CalibrateEnd();
            }

            if (!SpectroConnected())
            {
                return CalibrateResult.SpectroNotConnected;
            }

            // Runs before every FirstWait and SecondWait step.
            ClearState();

            if (stage == CalibrationStage.FirstWait)
            {
                // _abortNow is cleared only when a new calibration starts.
                _abortNow = false;
                return CalibrateFirst();
            }

            if (stage == CalibrationStage.SecondWait)
            {
                return CalibrateNext();
            }


            // Any other stage value is reported as a failure, and the stage counter is left as it
            // is.
            return CalibrateResult.Failure;
        }


        /// <summary>
        /// Retrieve measurement
        /// </summary>
        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // An empty name returns the last measurement kept in _lastMeasurementData, split on
            // commas, with zero Lab values. If that field is null, the invalid result at the end
            // is returned.
            if (measurementName == "")
            {
                // last measurement
                if (_lastMeasurementData != null)
                {
                    return new MeasurementData(_lastMeasurementData.Split(','), null);
                }
            }
            else
            {
                string[] ids = measurementName.Split(' ');
                int i;
                try
                {
                    // The first token must be an integer record number; anything else yields an
                    // invalid MeasurementData instead of an exception.
                    i = Convert.ToInt32(ids[0]);
                }
                catch
                {
                    return new MeasurementData(null, null);
                }

                // The name must match a current identification exactly, or as a prefix ending at a
                // space. "3" and "3 S" both match "3 S <name>", but "3" does not match "31 S
                // <name>".
                string[] measIds = MeasurementIdentifications();
                bool found = false;
                for (int j = 0; j < measIds.Length; j++)
                {
                    if (measIds[j] == measurementName || measIds[j].StartsWith(measurementName + " "))
                        found = true;
                }

                if (found && this.ExecuteCommand("GETREC " + ids[0], true))
                {
                    string[] measData = _lastSpectroResponse.Split('\r');
                    _lastMeasurementData = "";
                    for (int j = 3; j < 13; j++)
                    {
                        if (_lastMeasurementData == "")
                        {
                            _lastMeasurementData = _lastMeasurementData + measData[j];
                        }
                        else
                        {
                            _lastMeasurementData = _lastMeasurementData + " " + measData[j];
                        }
                    }
                    // Each pass halves runs of spaces, so two passes reduce any run of up to four
                    // spaces to one: four become two, then one.
                    _lastMeasurementData = _lastMeasurementData.Replace("  ", " ");
                    _lastMeasurementData = _lastMeasurementData.Replace("  ", " ");
                    _lastMeasurementData = _lastMeasurementData.Trim();
                    // The split must yield at least 40 tokens, and each of the first 40 must be a
                    // number, or the MeasurementData constructor throws. Lab values are passed as
                    // "0", so they read as zeros.
                    return new MeasurementData(_lastMeasurementData.Split(' '), new string[] { "0", "0", "0" });
                }
            }

            return new MeasurementData(null, null);
        }


        /// <summary>
        /// Retrieve measurement
        /// </summary>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index becomes its decimal text, so 7 is looked up as "7" and matches an
            // identification such as "7 T <name>".
            return Measurement(measurementIndex.ToString());
        }


        /// <summary>
        /// Returns the features that this Spectro supports.
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                return new SpectroFeatures(false, true, true, true, true, false, true, false);
            }
        }
        #endregion ISpectroDriver Interface


        #region Constructor

        /// <summary>
        /// Constructor.
        /// Load messages.
        /// </summary>
        public GmCeXthDriver()
        {
            LoadMessages();
        }

        #endregion Constructor


        #region Initialize

        /// <summary>
        /// Initialization.
        /// 
        /// - Locate (auto/manual)
        /// - Setup
        /// </summary>
        protected override InitResult Initialize()
        {
            ClearState();

            InitResult iResult = InitResult.NotConnected;

            // With auto-detect, every serial port is tried in turn. ConnectionDeviceId is
            // overwritten with each port number, so afterwards it names the last port tried, which
            // is the working one on success.
            if (_spectroParameters.AutoDetectPort)
            {
                foreach (SerialPortDescription port in SerialPorts.Ports)
                {
                    for (int j = 0; j < _spectroParameters.ConnectionTrials; j++)
                    {
                        _spectroParameters.ConnectionDeviceId = port.Number.ToString();
                        iResult = DoInit();

                        // Of DoInit's results, only InitializationFailed leads to another trial on
                        // the same port. NotConnected and RuntimeError move on to the next port at
                        // once.
                        if ((iResult == InitResult.Connected) || (iResult == InitResult.CalibrationNeeded) ||
                            (iResult == InitResult.NotConnected) || (iResult == InitResult.RuntimeError))
                        {
                            break;
                        }
                    }
                    // Connected and CalibrationNeeded both stop the search. Otherwise iResult
                    // holds the result from the last port tried, or NotConnected if there are no
                    // ports or ConnectionTrials is 0.
                    if (iResult == InitResult.Connected)
                    {
                        break;
                    }
                    if (iResult == InitResult.CalibrationNeeded)
                    {
                        break;
                    }
                }
            }
            else
            {
                // With a fixed port, every result other than Connected or CalibrationNeeded is
                // retried until ConnectionTrials is used up.
                for (int j = 0; j < _spectroParameters.ConnectionTrials; j++)
                {
                    iResult = DoInit();
                    if ((iResult == InitResult.Connected) || (iResult == InitResult.CalibrationNeeded))
                    {
                        break;
                    }
                }
            }
            DumpLog();
            return iResult;
        }


        InitResult DoInit()
        {
            InitResult iResult;
            
            try
            {
                // An open connection is reused. Connect's return value is not used, because the
                // Connected check below decides, and a SpectroDriverException from Connect ends up
                // as RuntimeError in the catch.
                if (_myCom == null || !_myCom.Connected)
                {
                    Connect();
                }

                if (_myCom.Connected)
                {
                    _logEntries.Add(new L.LogVerboseEntry("INIT", "SERIAL", "R"));
                    // Uses a short timeout for "R", whose reply is stored as the serial number in
                    // both the driver and the parameters.
                    _myCom.Timeout = 400;
                    if (!ExecuteCommand("R"))
                    {
                        _logEntries.Add(new L.LogErrorEntry("INIT", "SERIAL", "Command R Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        iResult = InitResult.InitializationFailed;
                        return iResult;
                    }
                    _serialNumber = _lastSpectroResponse;
                    _spectroParameters.SpectroSerialNumber = this._serialNumber;

                    _myCom.Timeout = 400;
                    // Settings are read with CR kept, so SetupData gets one line per setting after
                    // the split on CR.
                    if (!ExecuteCommand("GETS", true))
                    {
                        _logEntries.Add(new L.LogErrorEntry("INIT", "SETTINGS", "Command GETS Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        iResult = InitResult.InitializationFailed;
                        return iResult;
                    }

                    // prepare data
                    SetupData setupData = new SetupData(_lastSpectroResponse.Split(CR));
                    // These three values are the only settings changed here. They are written back
                    // by SETUP followed by the command text that SetupData builds.
                    setupData.DataMode = 2;
                    setupData.PhotometricRange = 0;

                    setupData.TrialAveraging = 1;			// from 1 to 10

                    // Every failure in this block logs, sets the error text, disconnects and
                    // returns InitializationFailed, which the auto-detect loop retries on the same
                    // port.
                    if (!ExecuteCommand("SETUP"))
                    {
                        _logEntries.Add(new L.LogErrorEntry("INIT", "SETTINGS", "Command SETUP Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        iResult = InitResult.InitializationFailed;
                        return iResult;
                    }

                    if (!ExecuteCommand(setupData.Command))
                    {
                        _logEntries.Add(new L.LogErrorEntry("INIT", "SETTINGS", "Sending setup data Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        iResult = InitResult.InitializationFailed;
                        return iResult;
                    }

                    LogSettings("INIT", setupData);

                    // SetAutoSave does its own GETS and SETUP round trip, so it runs after the
                    // setup above has been written.
                    SetAutoSave(true);		// stores Lab values

                    // The calibration state only chooses between Connected and CalibrationNeeded;
                    // both mean the device answered.
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new L.LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        iResult = InitResult.Connected;
                    }
                    else
                    {
                        _logEntries.Add(new L.LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized, requires calibration"));
                        iResult = InitResult.CalibrationNeeded;
                    }
                }
                else
                {
                    SetErrorText("NotConnected");
                    _myCom.Disconnect();
                    // RuntimeError here comes from _noDevice having been set by a quick wake-up at
                    // some earlier point.
                    if (this._noDevice)
                    {
                        iResult = InitResult.RuntimeError;
                        return iResult;
                    }
                    else
                    {
                        iResult = InitResult.NotConnected;
                    }
                }
            }
            catch (Exception ex)
            {
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", ex);
                // The outer and inner exception messages are joined without a separator.
                _lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : "");
                _myCom.Disconnect();
                iResult = InitResult.RuntimeError;
            }

            return iResult;
        }

        #endregion Initialize


        #region Measure

        /// <summary>
        /// Start measurement
        /// 
        /// Get ready, wait till user clicks start measurement
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            // A measurement takes three calls. This one shows a show-only wake-up prompt, the
            // first MeasureNext wakes the device and checks calibration, and the second
            // MeasureNext sends the measure command.
            _measureStage = 1;
            
            // The prompt uses picture ID base + 1 with the measurement picture, and MeasureNext
            // shows the same picture again as an instruction that is not show-only.
            SetInstructionText("InstrWakeup");
            _lastInstructionPictureID = this._basePictureID + 1;
            _lastInstructionPicture = "ColoreyeXTHmeasure.bmp";
            _lastInstructionShowOnly = true;

            return MeasureResult.SecondStage;
        }

 
        /// <summary>
        /// Continue measurement.
        /// </summary>
        protected override MeasureResult MeasureNext()
        {
            if (_measureStage == 1)
            {
                _measureStage = 2;

                // The wake-up result is not checked. If the device stays silent, the status query
                // below fails and ErrorOccurred is returned.
                WakeUpSpectro();
                
                // _measureStage is already 2, so after CalRequired a further MeasureNext goes
                // straight to the measure command.
                if (!GetCalibrationsState())
                {
                    SetErrorText("CalRequired");
                    return MeasureResult.ErrorOccurred;
                }

                SetInstructionText("InstrMeas");
                _lastInstructionPictureID = this._basePictureID + 1;
                _lastInstructionPicture = "ColoreyeXTHmeasure.bmp";
                _lastInstructionShowOnly = false;
                return MeasureResult.SecondStage;
            }
            
            if (_measureStage == 2)
            {
                _measureStage = 3;
                _myCom.Timeout = 4000;
                // The measure command gets a 4 s read timeout, a 200 ms pause before reading, and
                // keeps CRs in its reply. On success the reply, minus its first 17 characters,
                // becomes _lastMeasurementData with each CR turned into a comma and the last
                // character dropped, so "12.3\r45.6\r" gives "12.3,45.6". A reply under 17
                // characters throws ArgumentOutOfRangeException.
                if (!ExecuteCommand("M 4", true, 200))
                {
                    SetErrorText(_lastSpectroError);
                    _measureStage = 0;
                    // Auto-save settings are written again on failure as well as on success.
                    SetAutoSave(true);
                    return MeasureResult.SpectroProblem;
                }

                // strip dummy result
                _lastMeasurementData = _lastSpectroResponse.Substring(17);
                // convert newlines
                _lastMeasurementData = _lastMeasurementData.Replace(CR, ',');
                // remove last comma
                _lastMeasurementData = _lastMeasurementData.Remove(_lastMeasurementData.Length - 1, 1);

                // This runs after the reply is stored, because its GETS and SETUP exchanges
                // overwrite _lastSpectroResponse.
                SetAutoSave(true);		// stores Lab values

                _lastLab65_10 = "";

                // The measurement counts as taken either way, and the calibration state only
                // decides between plain success and success with a warning. _measureStage stays 3,
                // so later MeasureNext calls return NoProceed until MeasureStart runs again.
                if (GetCalibrationsState())
                {
                    LogMeasurement(true);
                    return MeasureResult.Succes;
                }
                else
                {
                    LogMeasurement(false);
                    return MeasureResult.SuccesCalibrateWarning;
                }
            }
            return MeasureResult.NoProceed;
        }

        #endregion Measure

        #region Calibrate

        /// <summary>
        /// Calibrate
        /// </summary>
        CalibrateResult CalibrateFirst()
        {
            // Starts the calibration sequence. This call only shows the white prompt as show-only,
            // with picture ID base + 2, and sets the stage to 1.
            _calibrationStage = 1;

            SetInstructionText("InstrWakeup");
            _lastInstructionPictureID = this._basePictureID + 2;
            _lastInstructionPicture = "ColorEyeXTHcalibrateW.bmp";
            _lastInstructionShowOnly = true;

            return CalibrateResult.SecondStage;
        }


        /// <summary>
        /// ContinueCalibrate
        /// </summary>
        CalibrateResult CalibrateNext()
        {
            // Each SecondWait call advances one stage. Stage 1 wakes the device and shows the
            // white instruction, 2 sends "C", 3 shows the black instruction, and 4 sends "B" and
            // checks the result.
            if (_calibrationStage == 1)
            {
                _calibrationStage = 2;

                // The wake-up result is not checked; a silent device shows up when "C" fails in
                // the next step.
                WakeUpSpectro();
                
                SetInstructionText("InstrCalW");
                _lastInstructionPictureID = this._basePictureID + 2;
                _lastInstructionPicture = "ColorEyeXTHcalibrateW.bmp";
                _lastInstructionShowOnly = false;

                return CalibrateResult.SecondStage;
            }

            if (_calibrationStage == 2)
            {
                _calibrationStage = 3;
                // "C" gets a 10 s read timeout and a 1 s pause before reading.
                _myCom.Timeout = 10000;			// 10 sec
                if (!ExecuteCommand("C", false, 1000))
                {
                    // The device's ERROR reply is preferred as the error text, and an empty error,
                    // meaning no reply at all, is shown as CalibNotFinished. Failure resets the
                    // stage to 0, so CalibrateNext returns Failure until FirstWait starts over.
                    if (this._lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    _calibrationStage = 0;
                    return CalibrateResult.SpectroProblem;
                }

                // Success here only means "C" was answered, so the caller must call again to get
                // the black instruction.
                return CalibrateResult.SecondStage;
            }

            if (_calibrationStage == 3)
            {
                _calibrationStage = 4;

                SetInstructionText("InstrCalB");
                _lastInstructionPictureID = this._basePictureID + 3;
                _lastInstructionPicture = "ColorEyeXTHcalibrateB.bmp";
                _lastInstructionShowOnly = false;

                return CalibrateResult.SecondStage;
            }

            if (_calibrationStage == 4)
            {
                _calibrationStage = 5;
                _myCom.Timeout = 10000;
                // A failed "B" is reported as CalibrationFailure, unlike the SpectroProblem
                // returned when "C" fails.
                if (!ExecuteCommand("B", false, 2000))
                {
                    if (this._lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrationFailure;
                }
                // Even when "B" is answered, the calibration counts only if the status query
                // reports it calibrated.
                if (!GetCalibrationsState())
                {
                    if (this._lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    _calibrationStage = 0;
                    return CalibrateResult.CalibrationFailure;
                }

                // _calibrationStage stays 5, so any later SecondWait returns Failure.
                return CalibrateResult.Succes;
            }

            return CalibrateResult.Failure;
        }


        /// <summary>
        /// End calibration.
        /// </summary>
        CalibrateResult CalibrateEnd()
        {
            // Resetting to 0 makes CalibrateNext return Failure until CalibrateFirst runs.
            _calibrationStage= 0;
            return CalibrateResult.UserAborted;
        }

        #endregion Calibrate

        #region Low-level functions

        /// <summary>
        /// Connect
        /// </summary>
        bool Connect()
        {
            // The class change is written into _spectroParameters, so it persists for later
            // connections.
            if (_spectroParameters.ConnectionDeviceClass == ConnectionDeviceClasses.ComPortXonXoff)
            {
                // NOTE: For ColorEye XTH must be set to ComPort
                _spectroParameters.ConnectionDeviceClass = ConnectionDeviceClasses.ComPort;
            }
            CreateConnectionDevice();

            if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
            {
                return ConnectComport();
            }
            // Any other device class is rejected with an exception, which DoInit catches as
            // RuntimeError.
            throw new SpectroDriverException("Only ComPort class allowed");
        }

		bool ConnectComport()
		{
			// Rates are tried from fastest to slowest. The wait table is all zero, so no rate gets
			// a pause before replies are read.
			int[] baud = {38400, 19200, 9600, 4800, 2400 };
			int[] wait = { 0, 0, 0, 0, 0 };

			_myCom.ConnectionParameters["port"]= "COM" + _spectroParameters.ConnectionDeviceId;
			_myCom.ConnectionParameters["baudrate"]= baud[0].ToString();
			_myCom.ConnectionParameters["databits"]= "8";
			_myCom.ConnectionParameters["parity"]= "NONE";
			_myCom.ConnectionParameters["stopbits"]= "1";
			_myCom.ConnectionParameters["timeout"]= "2000";
			_myCom.ConnectionParameters["outxonxoff"]= "false";
			_myCom.ConnectionParameters["inxonxoff"]= "false";
            // Uses hardware RTS handshaking with XON/XOFF off in both directions, matching the
            // plain ComPort class forced in Connect.
            _myCom.ConnectionParameters["rtscontrol"] = "RTS_CONTROL_HANDSHAKE";

			for (int b= 0; b<baud.Length; b++)
			{
                _logEntries.Add(new L.LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baud[b]));
                _myCom.ConnectionParameters["baudrate"] = baud[b];

				// Connect is outside the try, so an exception while opening the port propagates to
				// DoInit's catch.
				_myCom.Connect();

				try
				{
					_defaultWaitTime= wait[b];
                    // The full handshake with a retry decides which rate is kept, and on success
                    // the port stays open at that rate.
                    if (WakeUpSpectro(true))
                    {
                        _logEntries.Add(new L.LogInfoEntry("INIT", "CONNECT", "Baudrate " + baud[b]));
                        return true;
                    }

                    // A failed handshake closes the port before the next rate is tried, and the
                    // log is dumped for each failed rate.
                    _myCom.Disconnect();
                    DumpLog();
				}
				catch (Exception)
				{
					_myCom.Disconnect();
				}
			}

            _logEntries.Add(new L.LogErrorEntry("INIT", "CONNECT", "Connection Failed"));
            DumpLog();
			return false;
		}


		/// <summary>
		/// Execute command without a sub-string.
		/// </summary>
		private bool ExecuteCommand(string command)
		{
            return ExecuteCommand(command, false);
		}


        /// <summary>
        /// Execute command without a sub-string.
        /// </summary>
        private bool ExecuteCommand(string command, bool leaveCR)
        {
            return ExecuteCommand(command, leaveCR, _defaultWaitTime);
        }


        /// <summary>
        /// Execute command.
        /// </summary>
        private bool ExecuteCommand(string command, bool leaveCR, int waitTime)
        {
            // Pending input is flushed first, so a reply left over from an earlier command is not
            // read as this one's.
            _myCom.Flush();
            _myCom.WriteData(command + CR.ToString());

            // wait needed to be able to receive response
            if (waitTime > 0)
            {
                // The pause comes from the caller or from _defaultWaitTime.
                Thread.Sleep(waitTime);
            }
            try
            {
                // Reading stops at the first '>' or "ok" anywhere in the accumulated text. A read
                // timeout ends the loop quietly and keeps what arrived, while any other exception
                // is logged and returns false with _lastSpectroError unchanged.
                _lastSpectroResponse= "";
                string chars= "";

                // read until '>' char; termination char
                while ((_lastSpectroResponse.IndexOf(">") < 0) && (_lastSpectroResponse.IndexOf("ok") < 0))
                {
                    chars = "";
                    chars = _myCom.ReadData();		// on exception, CommunicationsTimeOutException
                    _lastSpectroResponse = _lastSpectroResponse + chars;
                }
            }
            catch (CommunicationsTimeOutException)
            { }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                _logEntries.Add(new L.LogErrorEntry("EXEC", "EXCEPTION", ex.Message));
                return false;
            }

            // remove cr; only for compatibility with other drivers
            if (!leaveCR)
            {
                // With leaveCR false, both CR and LF are removed, so the reply becomes one line;
                // with it true, only LF goes and callers split on CR.
                _lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
                _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");
            }
            else
            {
                _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");
            }
            // remove prompt
            _lastSpectroResponse = _lastSpectroResponse.Replace(">", ""); // problem with command M occur because '000' value at start of response => '>'

            // check for error message; start with: ERROR
            if (_lastSpectroResponse.StartsWith("ERROR"))
            {
                // A reply starting with ERROR moves to _lastSpectroError and empties the response,
                // so the call returns false; any other reply clears the old error text.
                _lastSpectroError= _lastSpectroResponse;
                _lastSpectroResponse = "";
            }
            else
            {
                _lastSpectroError = "";
            }


            DumpLog();
            // True only for a reply that is non-empty after stripping. "ok\r\n>" gives "ok" and
            // true, while a lone ">" gives "" and false with no error text.
            return (_lastSpectroResponse  != "");
        }


        /// <summary>
        /// Wake up spectro.
        /// 
        /// The first time through (redo=true) the command is repeated. The first command often gets garbled (the first time through only).
        /// </summary>
        private bool WakeUpSpectro(bool redo)
        {
            // With redo, the quick wake-up runs first, and its failure ends the handshake at once.
            // The recursive call below passes false, so the recursion goes at most one level deep.
            if(redo && !WakeUpSpectro())
            {
                _logEntries.Add(new L.LogErrorEntry("INIT", "WAKUEPSPECTRO", "No device connected to this port"));
                return false;
            }

            _myCom.Flush();
			_myCom.Timeout= 2000;			// Needed
            // Unlike the quick wake-up, this "v" uses the default wait and removes CRs, and its
            // reply is kept as firmware text before the status is queried with "S".
            if (ExecuteCommand("v"))
            {
                _firmware = _lastSpectroResponse;
                _logEntries.Add(new L.LogInfoEntry("INIT", "WAKUEPSPECTRO", "FIRMWARE: " + _firmware));
                _myCom.Timeout = 1000;
                if (ExecuteCommand("S"))
                {
                    _logEntries.Add(new L.LogVerboseEntry("INIT", "WAKUEPSPECTRO", "STATUS: " + _lastSpectroResponse + " ERROR: " + _lastSpectroError));
                    // The handshake succeeds only if the status reply is exactly 16 characters
                    // after CR, LF and '>' are stripped.
                    return (_lastSpectroResponse.Length == 16);
                }
                _logEntries.Add(new L.LogErrorEntry("INIT", "WAKUEPSPECTRO", "FAILED ON SECOND COMMAND"));
                return false;
            }

			if(redo)
			{
				// After a failed "v", waits 3 s and repeats the handshake once without the quick
				// wake-up.
				Thread.Sleep(3000);
				_logEntries.Add(new L.LogInfoEntry("INIT", "WAKUEPSPECTRO", "REDO " + _lastSpectroResponse));
				return WakeUpSpectro(false);
			}
			_logEntries.Add(new L.LogErrorEntry("INIT", "WAKUEPSPECTRO", "FAILED ON FIRST COMMAND" + _lastSpectroResponse));
			return false;
        }


        /// <summary>
        /// Wake up spectro.
        /// </summary>
        private bool WakeUpSpectro()
        {
            // Sends "v" with a 500 ms timeout and no pause, and any non-error reply counts as
            // awake.
            _logEntries.Add(new L.LogVerboseEntry("INIT", "WAKUEPSPECTRO", "COMMAND v"));
            _myCom.Timeout = 500;
            if (ExecuteCommand("v", true, 0))
            {
                return true;
            }
            Thread.Sleep(2000);

            // If "v" goes unanswered, waits 2 s and checks the line status. A positive status
            // leads to a further 10 s wait, a flush and a success result even though no reply
            // arrived.
            int status = _myCom.GetLineStatus();
            if (status > 0)
            {
                Thread.Sleep(10000);
                _myCom.Flush();
                return true;
            }

			// Only a zero or negative line status marks the port as having no device.
			_noDevice = true;
			return false;
        }


        /// <summary>
        /// SetAutoSave
        /// </summary>
        private void SetAutoSave(bool on)
        {
            // If GETS fails, nothing is written. With on, AutoNaming 0 or 1 becomes 2 and 3
            // becomes 4, other values stay, AutoSave becomes 3, and an empty or "none" prefix in
            // any letter case is replaced by a fixed one. With off, only AutoSave changes, to 0.
            if (ExecuteCommand("GETS", true))
            {
                SetupData setupData = new SetupData(_lastSpectroResponse.Split(CR));

                if (on)
                {
                    if ((setupData.AutoNaming == 0) || (setupData.AutoNaming == 1))
                    {
                        setupData.AutoNaming = 2;
                    }
                    else
                    {
                        if (setupData.AutoNaming == 3)
                        {
                            setupData.AutoNaming = 4;
                        }
                    }
                    setupData.AutoSave = 3;
                    if ((setupData.Prefix == "") || (setupData.Prefix.ToUpper() == "NONE"))
                    {
                        setupData.Prefix = "Acro";
                    }
                }
                else
                {
                    setupData.AutoSave = 0;
                }

                // Settings are written as SETUP followed by the command text, and the result of
                // the second command is not checked.
                if (ExecuteCommand("SETUP"))
                {
                    ExecuteCommand(setupData.Command);
                }
            }
        }


        /// <summary>
        /// Determine state of calibration.
        /// </summary>
        /// <returns>true if calibration ok, false if not</returns>
        protected override bool GetCalibrationsState()
        {
            // Uses a 3 s timeout and the CR-free "S" reply, the same reply the wake-up handshake
            // expects to be 16 characters long.
            _myCom.Timeout = 3000;
            if (!ExecuteCommand("S"))		// Response: xx yy zz aa bb cc 00 00 00 00 00 dd ee 00 00 ff
            {
                SetErrorText(_lastSpectroError);
                return false;
            }
            // Only the first two characters are checked, and a one-character reply throws
            // ArgumentOutOfRangeException.
            string iaStates = _lastSpectroResponse.Substring(0, 2);
            if (iaStates != "11") // measured and calibrated
            {
                // In a two-character string, IndexOf > 0 only matches an '8' in second place. "18"
                // gives CalibNotFinished, while "81" or "00" give CalibNotPerf.
                if (iaStates.IndexOf("8") > 0)  // Bit 3 = zero calibrated
                {
                    SetErrorText("CalibNotFinished");
                }
                else
                {
                    SetErrorText("CalibNotPerf");
                }
                return false;
            }

            return true;
        }


        /// <summary>
        /// LoadMessages.
        /// </summary>
        private void LoadMessages()
        {
            //this is where we load the string resource file for our application
            Assembly a = GetType().Assembly;
            // The resource base name must match the embedded Messages resource of this assembly,
            // and a mismatch only surfaces when a message is first looked up.
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTH_Driver.Messages", a);
        }


        /// <summary>
        /// Log state of Calibration.
        /// </summary>
        /// <param name="action">Name of action</param>
        void LogCalibrationState(string action)
        {
            // A failing status query is logged instead of thrown. GetCalibrationsState also sets
            // the error text, so logging the state can change it.
            try
            {
                if (GetCalibrationsState())
                {
                    _logEntries.Add(new L.LogInfoEntry(action, "CALIBRATION STATUS", "OK"));
                }
                else
                {
                    _logEntries.Add(new L.LogInfoEntry(action, "CALIBRATION STATUS", "NOT OK"));
                }
                // Logs the raw status reply, which is empty after an ERROR reply.
                _logEntries.Add(new L.LogVerboseEntry(action, "CALIBRATION STATUS", _lastSpectroResponse));
            }
            catch (Exception ex)
            {
                _logEntries.Add(new L.LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", ex.Message));
            }
            DumpLog();
        }


        /// <summary>
        /// Log settings.
        /// </summary>
        /// <param name="action">Name of action</param>
        void LogSettingss(string action)
        {
            // The success path returns without its own DumpLog, because LogSettings dumps the log
            // itself.
            if (ExecuteCommand("GETS", true))
            {
                LogSettings(action, new SetupData(_lastSpectroResponse.Split(CR)));
                return;
            }
            _logEntries.Add(new L.LogErrorEntry(action, "SETTINGS", "Unable to retrieve settings"));

            DumpLog();
        }


        /// <summary>
        /// Log settings
        /// </summary>
        /// <param name="action">Name of action</param>
        void LogSettings(string action, SetupData setupData)
        {
            _logEntries.Add(new L.LogVerboseEntry(action, "SETTINGS", setupData.ToString()));
            DumpLog();
        }

        #endregion Low-level functions
    }
}
