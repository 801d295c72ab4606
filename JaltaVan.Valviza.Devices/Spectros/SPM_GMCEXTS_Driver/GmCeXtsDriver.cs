/*
 * Drives a serial spectrophotometer through text commands, extending a base driver that holds the
 * connection, the log list and the instruction state. Reset, calibration and measurement run in
 * stages: each call advances a counter and either sets instruction text and a picture for the user
 * or sends a command, so callers start with First or MeasureStart and then call Next in order.
 * Every command passes through ExecuteCommand, which leaves the cleaned reply in
 * _lastSpectroResponse and any "**" reply in _lastSpectroError. Initialize connects, reads and
 * rewrites the settings, and reports whether calibration is needed.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Communications;
using System.Threading;


namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTS_Driver
{
    /// <summary>
    /// Driver for X-Rite Color-Eye XTS
    /// </summary>
    internal class GmCeXtsDriver : SPM_Gretachmacbeth_Driver, ISpectroDriver
    {
        
        #region ISpectroDriver Implementation
	
        /// <summary>
        /// Gets a dictionary with calibration status
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData
        {
            get
            {
                // No calibration status dictionary is provided; callers get null.
                return null;
            }
        }

        /// <summary>
        /// Clearing the measurement database is not supported by this device
        /// </summary>
        /// <param name="stage">Clear stage</param>
        /// <returns>DBClearResult indicating result status</returns>
        public DBClearResult DBClear(DBClearStage stage)
        {
            // Returned for every stage, so no command reaches the device.
            return DBClearResult.NotSupported;
        }

        /// <summary>
        /// Executes and steps in resetting a spectrophotometer
        /// </summary>
        /// <param name="stage">Reset stage</param>
        /// <returns>ResetResult indicating result status</returns>
        public ResetResult Reset(ResetStage stage)
        {
            // End is handled before the connection check, so a reset sequence can be closed even
            // after the link is lost.
            if (stage == ResetStage.End)
            {
                return ResetResult.End;
            }

            if (!SpectroConnected())
            {
                return ResetResult.NotConnected;
            }

            // ClearState runs for every stage other than End, including calls that end in
            // UnknownStep.
            ClearState();

            if (stage == ResetStage.First)
            {
                _abortNow = false;
                // The counter tells later Next calls which step follows: at 1 the user is asked to
                // reset the device, and at 2 the driver waits for boot and then reconnects.
                _resetStage = 1;
                SetInstructionText("InstrReset");
                _lastInstructionPictureID = _basePictureID + 4;
                _lastInstructionPicture = "ColorEyeXTSreset.bmp";
                _lastInstructionShowOnly = false;

                return ResetResult.PerformingStep;
            }
            else if (stage == ResetStage.Next)
            {
                if (_resetStage == 1)
                {
                    _resetStage = 2;
                    SetInstructionText("InstrWaitForBoot");
                    _lastInstructionPictureID = _basePictureID + 4;
                    _lastInstructionPicture = "ColorEyeXTSreset.bmp";
                    _lastInstructionShowOnly = true;
                    return ResetResult.PerformingStep;
                }
                else if (_resetStage == 2)
                {
                    _abortNow = false;

                    // Disconnecting first makes Initialize open a new connection, because DoInit
                    // connects only when _myCom is null or not connected.
                    _myCom.Disconnect();
                    // Initialize results map to Success, NeedsCalibration or, for every other
                    // result, Error; _resetStage stays at 2, so a further Next repeats the
                    // reconnect.
                    InitResult initResult = Initialize();
                    if (initResult == InitResult.Success)
                    {
                        _logEntries.Add(new LogInfoEntry("RESET", "ENDED", "Spectro successfully reset"));
                        DumpLog();
                        return ResetResult.Success;
                    }
                    else if (initResult == InitResult.NeedsCalibration)
                    {
                        _logEntries.Add(new LogInfoEntry("RESET", "ENDED", "Spectro successfully reset, requires calibration"));
                        DumpLog();
                        return ResetResult.NeedsCalibration;
                    }
                    else
                    {
                        _logEntries.Add(new LogErrorEntry("RESET", "ENDED", "Spectro reset failed"));
                        DumpLog();
                        return ResetResult.Error;
                    }
                } 
            }

            return ResetResult.UnknownStep;
        }

        /// <summary>
        /// Gets identifications of measurements stored on device 
        /// </summary>
        /// <returns>string with measurement names</returns>
        public string[] MeasurementIdentifications()
        {
            // Stored measurement names are not listed; an empty array is returned rather than
            // null.
            return new string[0];
        }

        /// <summary>
        /// Executes and steps the spectrophotometer calibration 
        /// </summary>
        /// <param name="stage">Calibration stage</param>
        /// <returns>CalibrateResult indicating result status</returns>
        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            if (stage == CalibrationStage.End)
            {
                // Ending needs no connection and only returns the calibration stage to 0.
                return CalibrateEnd();
            }

            if (!SpectroConnected())
            {
                return CalibrateResult.NotConnected;
            }

            ClearState();

            if (stage == CalibrationStage.First)
            {
                _abortNow = false;
                // First and Next share _calibrationStage: First sets 1 and shows the white
                // instruction, then Next moves from 1 to 2 by sending C, from 2 to 3 by showing
                // the black instruction, and from 3 to 4 by sending B and checking the status.
                return CalibrateFirst();
            }
            else if (stage == CalibrationStage.Next)
            {
                return CalibrateNext();
            }

            return CalibrateResult.UnknownStage;

        }

        /// <summary>
        /// Retrieves measured values from spectrophotometer
        /// </summary>
        /// <param name="measurementName">Name of measurement store if "" reference to last measurement result will be returned</param>
        /// <returns></returns>
        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // An empty name reuses the stored last measurement, split on commas as MeasureNext
            // stores it; Lab is passed as null, so its values stay zero, and with nothing stored
            // the method falls through to invalid data.
            if (measurementName == "")
            {
                // If no name is specified return data of last measurement
                if (_lastMeasurementData != null)
                {
                    return new MeasurementData(_lastMeasurementData.Split(new char[] { ',' }), null);
                }
            }
            else
            {
                /* 
				When no measurement name is specified at device level the measurement name is preset to
				the index of the measurement (i.e. "1", "2",...)
				*/

                string[] parts = measurementName.Split(new char[] { ' ' });
                // The parsed number only rejects names whose first word is not an integer, such as
                // "abc 1"; the text of parts[0] is what gets sent, so "12 sample" requests record
                // "12".
                int meas = 0;
                try
                {
                    meas = Convert.ToInt32(parts[0]);
                }
                catch
                {
                    return new MeasurementData(null, null);
                }

                // GETREC keeps carriage returns, so the reply can be split into lines.
                if (ExecuteCommand("GETREC " + parts[0], true))
                {
                    string[] lines = _lastSpectroResponse.Split(new char[] { CR });

                    _lastMeasurementData = "";
                    for (int ix = 3; ix < 13; ix++)
                    {
                        if (_lastMeasurementData == "")
                        {
                            _lastMeasurementData += lines[ix];
                        }
                        else
                        {
                            _lastMeasurementData += " " + lines[ix];
                        }
                    }

                    // _lastMeasurementData now holds the space-joined record in place of the
                    // previous measurement, and Lab is given as three zeros.
                    return new MeasurementData(_lastMeasurementData.Split(new char[] { ' ' }), new string[] {"0", "0", "0"});
                }
            }
            // Reached when the name is empty and nothing is stored, or when GETREC fails; the
            // result has Valid set to false.
            return new MeasurementData(null, null);

        }

        /// <summary>
        /// Retrieves measured values from spectrometer
        /// </summary>
        /// <param name="measurementIndex">Index indication which measurement to dirve back (1 is first measurement, -1 could indicate last measurement</param>
        /// <returns></returns>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is sent as decimal text, so 1 becomes "GETREC 1" and -1 passes the integer
            // check and is sent as "GETREC -1".
            return Measurement(measurementIndex.ToString());
        }

        /// <summary>
        /// Gets features supported by spectrophotometer
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                bool canInit = false;
                bool hasCalibrationButtons = true;
                bool hasSCE = true;
                bool hasEndMeas = false;
                bool hasTriView = false;
                bool hasMeasButton = true;
                bool hasUsbFWUpload = true;
                bool hasUsbFactoryMode = false;
                // A new feature object is built from these constant flags on each read.
                return new SpectroFeatures(canInit, hasCalibrationButtons, hasSCE, hasEndMeas, hasTriView, hasMeasButton, hasUsbFWUpload, hasUsbFactoryMode);
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructs ciDriver
        /// </summary>
        public GmCeXtsDriver()
        {
            // Loads the message resources before any stage sets instruction or error text.
            LoadMessages();
        }

        #endregion

        #region Overrided SPM_GretagMacbeth Driver functions

        /// <summary>
        /// Initializes (connects) to device
        /// </summary>
        /// <returns></returns>
        protected override InitResult Initialize()
        {
            InitResult initResult;
            // State is cleared once before all connection attempts, not between trials.
            ClearState();

            // Starting at CommunicationError means that no ports, or a ConnectionTrials of zero,
            // return that value without any attempt.
            initResult = InitResult.CommunicationError;
            if (_spectroParameters.AutoDetectPort)
            {
                // Use all com ports, but start with previous one
                foreach (SerialPortDescription port in SerialPorts.Ports)
                {
                    // Only CommandFailed is retried on the same port; Success, NeedsCalibration,
                    // CommunicationError and UnknownError end the trials for that port.
                    for (int i = 0; i < _spectroParameters.ConnectionTrials; ++i)
                    {
                        // The port number is written back into the parameters, so after the search
                        // they name the port that answered, or the last port tried if none did.
                        _spectroParameters.ConnectionDeviceId = port.Number.ToString();
                        initResult = DoInit();
                        if (initResult == InitResult.Success || initResult == InitResult.NeedsCalibration || initResult == InitResult.CommunicationError || initResult == InitResult.UnknownError)
                        {
                            break;
                        }
                    }
                    // Any result other than Success or NeedsCalibration moves the search on to the
                    // next port.
                    if (initResult == InitResult.Success)
                    {
                        break;
                    }
                    else if (initResult == InitResult.NeedsCalibration)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Only use com port defined in settings
                for (int i = 0; i < _spectroParameters.ConnectionTrials; ++i)
                {
                    // With a fixed port every failure kind is retried, up to ConnectionTrials
                    // times.
                    initResult = DoInit();
                    if (initResult == InitResult.Success || initResult == InitResult.NeedsCalibration)
                    {
                        break;
                    }
                }
            }

            
            DumpLog();
            return initResult;
        }

        /// <summary>
        /// Executes a single init sequence
        /// </summary>
        /// <returns></returns>
        private InitResult DoInit()
        {
            try
            {
                // An open connection is reused; otherwise Connect creates and opens a new one.
                if (_myCom == null || !_myCom.Connected)
                {
                    Connect();
                }

                if (_myCom.Connected)
                {
                    // Get serial number
                    _logEntries.Add(new LogVerboseEntry("INIT", "SERIAL", "R"));
                    _myCom.Timeout = 400;
                    if (!ExecuteCommand("R"))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SERIAL", "Command R Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.CommandFailed;
                    }
                    _serialNumber = _lastSpectroResponse;

                    // Update setting as this is read back to firmware later on
                    _spectroParameters.SpectroSerialNumber = _serialNumber;

                    // Get global values
                    _myCom.Timeout = 400;
                    if (!ExecuteCommand("GETS", true))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command GETS Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.CommandFailed;
                    }

                    // Update settings and send them back to the spectro
                    SetupData setupData = new SetupData(_lastSpectroResponse.Split(new char[] { CR }));
                    setupData.DataMode = 2;
                    setupData.PhotometricRange = 0;
                    setupData.StandardAveraging = 1;
                    setupData.AutoSave = 1;


                    // SETUP announces the write and the next command sends setupData.Command; if
                    // either fails, the port is disconnected and CommandFailed is returned.
                    if (!ExecuteCommand("SETUP"))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command SETUP Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.CommandFailed;
                    }

                    if (!ExecuteCommand(setupData.Command))
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Sending setup data Failed:" + _lastSpectroError));
                        SetErrorText(_lastSpectroError);
                        _myCom.Disconnect();
                        return InitResult.CommandFailed;
                    }
                    LogSettings("INIT", setupData);

                    // Even after a successful setup, NeedsCalibration is returned unless the
                    // status reply begins with "11".
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        return InitResult.Success;
                    }

                    _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized, requires calibration"));
                    return InitResult.NeedsCalibration;
                }
                else
                {
                    SetErrorText("NotConnected");
                    _myCom.Disconnect();
                    return InitResult.CommunicationError;
                }
            }
            catch (Exception e)
            {
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", e);
                // The inner exception's message is appended directly, with no separator.
                _lastError = e.Message + (e.InnerException != null ? e.InnerException.Message : "");
                _myCom.Disconnect();
                return InitResult.UnknownError;
            }
        }


        /// <summary>
        /// Start measurement sequence
        /// </summary>
        /// <returns></returns>
        protected override MeasureResult MeasureStart()
        {
            // When the status check fails, measuring is refused before any instruction is shown.
            if (!GetCalibrationsState())
            {
                SetErrorText("CalRequired");
                return MeasureResult.NotCalibrated;
            }

            // Stage 1 means the instruction is showing; the next MeasureNext call sends the
            // measure command.
            _measureStage = 1;
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = "ColoreyeXTSmeasure.bmp";
            _lastInstructionShowOnly = false;
            return MeasureResult.PerformingStep;
        }

        /// <summary>
        /// Next stage in measurement sequence
        /// </summary>
        /// <returns></returns>
        protected override MeasureResult MeasureNext()
        {
            if (_measureStage == 1)
            {
                // The stage moves to 2 before the command is sent, so any later MeasureNext
                // returns UnknownStep until MeasureStart runs again.
                _measureStage = 2;
                _myCom.Timeout = 1000;
                // The driver waits 2000 ms after sending before it reads, and keeps carriage
                // returns so they can act as value separators.
                if (!ExecuteCommand("M 4", true, 2000))
                {
                    SetErrorText(_lastSpectroError);
                    _measureStage = 0;
                    return MeasureResult.CommunicationsFailed;
                }


                // The first 17 characters are dropped, each CR becomes a comma, and the last
                // character is removed; for example a remainder of "40.1\r41.3\r" becomes
                // "40.1,41.3", the comma format that Measurement("") splits.
                _lastMeasurementData = _lastSpectroResponse.Substring(17);
                _lastMeasurementData = _lastMeasurementData.Replace(CR, ',');
                _lastMeasurementData = _lastMeasurementData.Remove(_lastMeasurementData.Length - 1, 1);

                // Lab is not read here, so the stored Lab text is emptied.
                _lastLab65_10 = "";

                // The measurement is kept even when the status check afterwards fails; the result
                // is then NeedsCalibration instead of Success.
                if (GetCalibrationsState())
                {
                    LogMeasurement(true);
                    return MeasureResult.Success;
                }
                else
                {
                    LogMeasurement(false);
                    return MeasureResult.NeedsCalibration;
                }
            }
            return MeasureResult.UnknownStep;
        }


        #endregion

        #region Calibration functions

        private CalibrateResult CalibrateFirst()
        {
            _calibrationStage = 1;
            SetInstructionText("InstrCalW");
            _lastInstructionPictureID = _basePictureID + 2;
            _lastInstructionPicture = "ColorEyeXTScalibrateW.bmp";
            _lastInstructionShowOnly = false;

            return CalibrateResult.PerformingStep;
        }

        private CalibrateResult CalibrateNext()
        {
            if (_calibrationStage == 1)
            {
                _calibrationStage++;


                // The read timeout is raised to 20000 ms and reading starts 1000 ms after sending,
                // which gives the white calibration time to answer.
                _myCom.Timeout = 20000;
                if (!ExecuteCommand("C", false, 1000))
                {
                    // A "**" device reply is shown when present; an empty or timed-out reply is
                    // reported as CalibNotFinished.
                    if (_lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    // With the stage back at 0, a further Next returns UnknownStage, so the
                    // sequence must restart with First.
                    _calibrationStage = 0;
                    return CalibrateResult.CommunicationsFailed;
                }

                // The white step only checks that C succeeded; the calibration status is checked
                // after the black step.
                return CalibrateResult.PerformingStep;
            }
            else if (_calibrationStage == 2)
            {
                _calibrationStage++;
                SetInstructionText("InstrCalB");
                _lastInstructionPictureID = _basePictureID + 3;
                _lastInstructionPicture = "ColorEyeXTScalibrateB.bmp";
                _lastInstructionShowOnly = false;


                return CalibrateResult.PerformingStep;
            }
            else if (_calibrationStage == 3)
            {
                _calibrationStage = 4;

                _myCom.Timeout = 20000;

                // The black reading waits 2000 ms before it reads.
                if (!ExecuteCommand("B", false, 2000))
                {
                    if (_lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    _calibrationStage = 0;
                    // A failed B reports CalibrationFailed, unlike a failed C, which reports
                    // CommunicationsFailed.
                    return CalibrateResult.CalibrationFailed;
                }
                // Success also requires the status reply to begin with "11" once both steps are
                // done.
                if (!GetCalibrationsState())
                {
                    if (_lastSpectroError != "")
                    {
                        SetErrorText(_lastSpectroError);
                    }
                    else
                    {
                        SetErrorText("CalibNotFinished");
                    }
                    _calibrationStage = 0;
                    
                    return CalibrateResult.CalibrationFailed;
                }

                return CalibrateResult.Success;
            }
            return CalibrateResult.UnknownStage;

        }

        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;
            return CalibrateResult.End;
        }
        #endregion

        #region low level communications with spectro

        private bool Connect()
        {
            // An HID setting is changed to ComPort in the shared parameters, so later connections
            // also use the serial port.
            if (_spectroParameters.ConnectionDeviceClass == ConnectionDeviceClasses.HID)
            {
                _spectroParameters.ConnectionDeviceClass = ConnectionDeviceClasses.ComPort;
            }

            CreateConnectionDevice();
            if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
            {
                return ConnectComport();
            }

            // Any other device class ends in an exception, which DoInit turns into UnknownError.
            throw new SpectroDriverException("Only ComPort class allowed");

        }

        private bool ConnectComport()
        {
            // Both arrays hold one entry, so the loop below runs once, at 38400 baud with no wait
            // after connecting.
            int[] bauds = { 38400 };

            int[] waitTimesAfterConnect = {0};
            int baud = bauds[0];

            _myCom.ConnectionParameters["port"] = "COM" + _spectroParameters.ConnectionDeviceId;
            _myCom.ConnectionParameters["baudrate"] = baud.ToString();
            _myCom.ConnectionParameters["databits"] = "8";
            _myCom.ConnectionParameters["parity"] = "NONE";
            _myCom.ConnectionParameters["stopbits"] = "1";
            // Serial settings are 8 data bits, no parity, one stop bit, RTS hardware handshake and
            // no XON/XOFF.
            _myCom.ConnectionParameters["timeout"] = "2000";
            _myCom.ConnectionParameters["outxonxoff"] = "false";
            _myCom.ConnectionParameters["inxonxoff"] = "false";
            _myCom.ConnectionParameters["rtscontrol"] = "RTS_CONTROL_HANDSHAKE";

            for (int baudNr = 0; baudNr < bauds.Length; ++baudNr)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + bauds[baudNr]));
                _myCom.ConnectionParameters["baudrate"] = bauds[baudNr];
                _myCom.Connect();
                try
                {
                    // A default wait of zero means that ExecuteCommand calls without an explicit
                    // wait read straight after writing.
                    _defaultWaitTime = waitTimesAfterConnect[baudNr];
                    // The connection counts as successful only if the device answers the boot
                    // probe, the firmware query and a 16-character status request.
                    if (WakeUpSpectro(true))
                    {
                        _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + bauds[baudNr]));
                        return true;
                    }
                    else
                    {
                        // A failed handshake or an exception closes the port; once every rate has
                        // been tried, the failure is logged and false is returned.
                        _myCom.Disconnect();
                        DumpLog();
                    }

                }
                catch (Exception)
                {
                    _myCom.Disconnect();
                }
            }
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed"));
            DumpLog();
            return false;
        }

        private bool ExecuteCommand(string command)
        {
            return ExecuteCommand(command, false);
        }

        private bool ExecuteCommand(string command, bool leaveCR)
        {
            return ExecuteCommand(command, leaveCR, _defaultWaitTime);
        }

        private bool ExecuteCommand(string command, bool leaveCR, int waitTime)
        {
            // Flushing first drops leftover input, so an older reply is not read as the answer to
            // this command.
            _myCom.Flush();
            _myCom.WriteData(command + CR);
            if (waitTime > 0)
            {
                System.Threading.Thread.Sleep(waitTime);
            }

            try
            {
                _lastSpectroResponse = "";
                string inData = "";
                // Reading continues until a ">" prompt appears after at least one other character;
                // a ">" at position 0, or none at all, keeps the loop reading.
                while (_lastSpectroResponse.IndexOf(">") <= 0)  
                {
                    inData = "";
                    inData = _myCom.ReadData();
                    _lastSpectroResponse += inData;
                }
            }
            catch (CommunicationsTimeOutException){}



            catch (Exception e)
			{
				// Only errors other than a read timeout fail here; a timeout ends the loop, and
				// the text received so far is still processed below.
				_lastError = e.Message;
                _logEntries.Add(new LogErrorEntry("EXEC", "EXCEPTION", e.Message));
				return false;
			}

            // leaveCR keeps carriage returns as line separators for multi-line replies, while line
            // feeds and every ">" are always removed; for example "12345\r\n>" becomes "12345", or
            // "12345\r" with leaveCR.
            if (!leaveCR)
            {
                _lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
                _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");
            }
            else
            {
                _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");
            }
            _lastSpectroResponse = _lastSpectroResponse.Replace(">", "");

            // A reply starting with "**" counts as a device error, and the whole cleaned reply
            // becomes _lastSpectroError.
            if (!_lastSpectroResponse.StartsWith("**"))
                _lastSpectroError = "";
            else
                _lastSpectroError = _lastSpectroResponse;

            DumpLog();
            // An empty reply, such as a timeout with nothing received, returns false while
            // _lastSpectroError stays empty; the calibration steps report that case as
            // CalibNotFinished.
            return (_lastSpectroResponse != "" && _lastSpectroError == "");
        }

        private bool WakeUpSpectro(bool redo)
        {
            _logEntries.Add(new LogVerboseEntry("INIT", "WAKUEPSPECTRO", "Wait For Boot"));
            if (WaitForBootToFinish())
            {
                _myCom.Flush();
                _myCom.Timeout = 200;
                // The reply to "v", read with a 200 ms timeout, is kept as the firmware text.
                if (ExecuteCommand("v"))
                {
                    _firmware = _lastSpectroResponse;
                    _logEntries.Add(new LogInfoEntry("INIT", "WAKUEPSPECTRO", "FIRMWARE: " + _firmware));
                    _myCom.Timeout = 1000;
                    if (ExecuteCommand("S"))
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "WAKUEPSPECTRO", "STATUS: " + _lastSpectroResponse + " ERROR: " + _lastSpectroError));
                        // The status reply must be exactly 16 characters after cleaning; any other
                        // length fails the connection.
                        return (_lastSpectroResponse.Length == 16);
                    }
                    else
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "WAKUEPSPECTRO", "FAILED ON SECOND COMMAND"));
                        return (false);
                    }
                }
            }
            // Reached when the boot wait fails or the "v" command fails.
            _logEntries.Add(new LogErrorEntry("INIT", "WAKUEPSPECTRO", "FAILED ON FIRST COMMAND" + _lastSpectroResponse));
            return false;
        }

        private bool WaitForBootToFinish()
        {
            _myCom.Timeout = 1000;
            // Up to 20 probes are made, each sending "v" and reading until a ">" appears anywhere;
            // a read timeout moves on to the next probe, and any other exception stops with false.
            for (int i = 0; i < 20; ++i)
            {
                _myCom.WriteData("v" + CR);
                string inData = "";
                try
                {
                    while (inData.IndexOf(">") < 0)
                    {
                        inData = _myCom.ReadData();
                        _logEntries.Add(new LogVerboseEntry("INIT", "WaitForBoot", inData));
                    }
                    // True as soon as one prompt arrives; the reply is not otherwise checked.
                    return true;
                }
                catch (CommunicationsTimeOutException)
                {
                }
                catch (Exception e)
                {
                    _lastError = e.Message;
                    _logEntries.Add(new LogErrorEntry("EXEC", "EXCEPTION", e.Message));
                    return false;

                }
            }
            return false;
        }
 
        protected override bool GetCalibrationsState()
        {
            _myCom.Timeout = 500;
            if (!ExecuteCommand("S"))
            {
                // A failed S command is treated as not calibrated.
                SetErrorText(_lastSpectroError);
                return false;
            }
            // Only the first two status characters matter, and "11" means calibrated; an "8" in
            // second place gives CalibNotFinished, as with "18", while "81" or "00" give
            // CalibNotPerf, because IndexOf > 0 skips position 0.
            string status = _lastSpectroResponse.Substring(0, 2);
            if (status != "11")
            {
                if (status.IndexOf("8") > 0)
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
        #endregion


        #region messages

        private void LoadMessages()
        {
            System.Reflection.Assembly a = this.GetType().Assembly;
            // Message texts come from the embedded resource set with this base name in the
            // driver's own assembly.
            _messageManager = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTS_Driver.Messages", a);
        }

        #endregion

        #region logging

        private void LogCalibrationState(String action)
        {
            try
            {
                // The status check sends S as part of logging, so _lastSpectroResponse afterwards
                // holds that reply, which the verbose entry below records.
                if (GetCalibrationsState())
                {
                    _logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", "OK"));
                }
                else
                {
                    _logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", "NOT OK"));
                }
                _logEntries.Add(new LogVerboseEntry(action, "CALIBRATION STATUS", _lastSpectroResponse));
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown.
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", e.Message));
            }
            DumpLog();
        }

        private void LogSettingss(String action)
        {
            // Current settings are read from the device; on success LogSettings writes the log
            // itself, so the early return skips the second DumpLog.
            if (ExecuteCommand("GETS", true))
            {
                LogSettings(action, new SetupData(_lastSpectroResponse.Split(new char[] { CR })));
                return;
            }
            else
            {
                _logEntries.Add(new LogErrorEntry(action, "SETTINGS", "Unable to retrieve settings"));
            }
            DumpLog();
        }

        private void LogSettings(String action, SetupData setupData)
        {
            // SetupData's text form is recorded as a verbose entry.
            _logEntries.Add(new LogVerboseEntry(action, "SETTINGS", setupData.ToString()));
            DumpLog();
        }

        #endregion

    }

}
