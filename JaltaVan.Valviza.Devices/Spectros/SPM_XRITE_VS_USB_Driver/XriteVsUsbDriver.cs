/*
 * Drives a USB spectrophotometer through short text commands, covering connection, identification,
 * reset, a staged calibration and a staged measurement on top of SPM_XRite_Driver. Command
 * exchanges go through ExecuteCommand. It appends a carriage return and polls ReadData until a
 * '<..>' return code appears. It then leaves the cleaned reply in _lastSpectroResponse and the
 * code in _lastSpectroError, and callers compare that code with ERROR_NO_ERROR. Initialize must
 * run first: it loads messages and picture names, connects and checks the device, sends the
 * settings commands and reads the serial number. Calibration and measurement run across several
 * calls, tracked in _calibrationStage and _measureStage, and GetCalibrationsState judges
 * calibration health from the 08cg status, device status bits 0-3 and a one-week age check per
 * mode.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_VS_USB_Driver
{
    using JaltaVan.Valviza.Devices.Interop.Spectros;
    using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
    using JaltaVan.Valviza.Devices.Logging;
    using JaltaVan.Valviza.Devices.Spectros.Interfacing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Xrite VS USB Driver invocation class.
    /// </summary>
    internal class XriteVsUsbDriver : SPM_XRite_Driver, ISpectroDriver
    {
        /// <summary>
        /// Error No Error constant.
        /// </summary>
        private const string ERROR_NO_ERROR = "<00>";

        /// <summary>
        /// Picture Name list.
        /// </summary>
        private string[] pictureNames;

        #region XR_IVUE_Variables
        /// <summary>
        /// XR IVue Pictures.
        /// </summary>
        private string[] XR_IVUE_pictures = { "X-RiteIVUEmeasure.bmp", "X-RiteIVUEcalibrate.bmp", "X-RiteIVUEreset.bmp" };
        #endregion XR_IVUE_Variables

        /// <summary>
        /// Gets Calibration Status Data.
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData
        {
            get 
            {
                // Always null; this driver builds no calibration status dictionary.
                return null; 
            }
        }

        #region ISpectroDriver implementation
        /// <summary>
        /// Performs Reset Process.
        /// </summary>
        /// <param name="stage">ResetStage stage parameter.</param>
        /// <returns>ResetResult result.</returns>
        public ResetResult Reset(ResetStage stage)
        {
            // check if connected
            if (!this.SpectroConnected())
            {
                // Returns before any command is sent, so a disconnected device never reaches
                // Initialize through this path.
                return ResetResult.FailNoSpectro;
            }

            ResetResult r = ResetResult.Completed;

            // Only ResetInstrument does work; any other stage returns FailNotImplemented without
            // touching the device.
            if (stage == ResetStage.ResetInstrument)
            {
                // Clears a pending abort request, so MeasureNext will not report Aborted because
                // of a stale request.
                _abortNow = false;
                _resetStage = 1;

                #region Execute dump error queue
                // Do an extra clear of the error queue.
                this.ExecuteCommand("7fge");
                #endregion

                #region 01ri command
                // Reset calibratie datum
                if (this.ExecuteCommand("01ri"))
                {
                    // The five-second pause runs only when 01ri got a '<..>' return in time; on a
                    // timeout Initialize starts at once.
                    Thread.Sleep(5 * 1000); // let the spectro time to leave been calibrated
                }
                #endregion

                // Initialize reconnects and re-identifies the device for up to ConnectionTrials
                // attempts, and its result alone decides the reset outcome below.
                InitResult ir = this.Initialize();

                // Mapping: OkToCalibrate becomes CompletedNotCalibrated, OkToMeasure becomes
                // Completed, and every other result, such as NotConnected, FailedCommunicating or
                // FailedIdentification, is reported as FailNoSpectro.
                if (ir == InitResult.OkToCalibrate)
                {
                    r = ResetResult.CompletedNotCalibrated;
                }
                else if (ir == InitResult.OkToMeasure)
                {
                    r = ResetResult.Completed;
                }
                else
                {
                    r = ResetResult.FailNoSpectro;
                }
            }
            else
            {
                // No implementation found;
                r = ResetResult.FailNotImplemented;
            }

            return r;
        }

        /// <summary>
        /// Performs DB Clear process.
        /// </summary>
        /// <param name="stage">DBClearStage stage parameter.</param>
        /// <returns>DBClearResult result.</returns>
        public DBClearResult DBClear(DBClearStage stage)
        {
            // No device command is sent; every stage is reported as Completed.
            return DBClearResult.Completed;
        }

        /// <summary>
        /// Measurement Identifications.
        /// </summary>
        /// <returns>String Array sruct.</returns>
        public string[] MeasurementIdentifications()
        {
            // Returns an empty array, because Measurement keeps only one last result and has no
            // names to list.
            string[] ss = new string[0];

            return ss;
        }

        /// <summary>
        /// Performs calibration process.
        /// </summary>
        /// <param name="stage">CalibrationStage stage parameter.</param>
        /// <returns>CalibrateResult result.</returns>
        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            // SaveResults is handled before the connection check, so CalibrateEnd can finish the
            // sequence even when the device is gone.
            if (stage == CalibrationStage.SaveResults)
            {
                return this.CalibrateEnd();
            }

            if (!this.SpectroConnected())
            {
                return CalibrateResult.SpectroNotConnected;
            }

            // clear all results
            this.ClearState();

            // StartInstrument resets the abort flag and begins at stage 1; the next Calibrate
            // calls walk CalibrateNext through stage 2 and then the actual calibration.
            if (stage == CalibrationStage.StartInstrument)
            {
                this._abortNow = false;
                return this.CalibrateFirst();
            }
            else if (stage == CalibrationStage.Calibrate)
            {
                // CalibrateNext picks its step from _calibrationStage, not from this argument.
                return this.CalibrateNext();
            }

            //// unknown stage !!!
            return CalibrateResult.NotImplemented;
        }

        /// <summary>
        /// Measures.
        /// </summary>
        /// <param name="measurementName">Measurement name.</param>
        /// <returns>Interface result.</returns>
        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // Only the parameterless form (empty name) returns data, and only after MeasureNext
            // stored a reading; any non-empty name, or no stored reading, falls through to the
            // empty result.
            if (string.IsNullOrEmpty(measurementName) && !string.IsNullOrEmpty(_lastMeasurementData))
            {
                // fix nullreferenceexception
                // No lastlab65_10 settings when using ExecuteCommand("02gr")
                if (string.IsNullOrEmpty(_lastLab65_10))
                {
                    // Substitutes the same three-zero default that MeasureNext uses, so Split
                    // below never runs on a null string.
                    _lastLab65_10 = "0,0,0";
                }

                // Both strings are comma-separated; e.g. a stored reply 'a,b,c' gives a
                // three-element first array, and the default gives {"0","0","0"} as the second.
                return new MeasurementData(_lastMeasurementData.Split(new char[] { ',' }), _lastLab65_10.Split(new char[] { ',' }));
            }

            // MeasurementData built from two null arrays signals that no measurement is available.
            return new MeasurementData(null, null);
        }

        /// <summary>
        /// Measures.
        /// </summary>
        /// <param name="measurementIndex">Measurement index in an array.</param>
        /// <returns>Interface result.</returns>
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is ignored: the driver keeps a single last measurement, so every index
            // maps to it.
            return this.Measurement(string.Empty);
        }

        /// <summary>
        /// Gets Features.
        /// </summary>
        public ISpectroFeatures Features
        {
            get
            {
                // Fixed capability flags; nothing here queries the device, and a new object with
                // the same values is built on every read.
                ISpectroFeatures features = new SpectroFeatures(
                    /* canBatteryCheck */ true,
                    /* canCalibrationStatusCheck */ true, 
                    /* hasClipping */ true, 
                    /* canSetMaxComponentValue */ false, 
                    /* canMeasurePowerReadings */ false, 
                    /* canMultipleMeasurements */ true, 
                    /* canUseMaskWithSpecular */ true, 
                    /* canEdgeMasking */ false);

                return features;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="XriteVsUsbDriver"/> class.
        /// </summary>
        public XriteVsUsbDriver()
            : base()
        {
        }

        /// <summary>
        /// Initialize process.
        /// </summary>
        /// <returns>InitResult result.</returns>
        protected override InitResult Initialize()
        {
            // Load localizable messagea
            this.LoadMessages();

            // Set Picture names
            this.SetPictureNames();

            this._logEntries.Add(new LogVerboseEntry("INIT", "INIT", "Start initializing"));

            this.ClearState();
            // Stays NotConnected if ConnectionTrials is zero or negative, because the loop body
            // never runs.
            InitResult lresult = InitResult.NotConnected;

            // Trials run back to back with no pause; DoInit reconnects when _myCom is missing or
            // disconnected, so a later trial can recover from a failed connect.
            for (int t = 0; t < this._spectroParameters.ConnectionTrials; t++)
            {
               // Every failure return from DoInit's try block first disconnects the link, so each
               // new trial starts from a fresh connect.
               lresult = this.DoInit();

                if ((lresult == InitResult.OkToCalibrate) || (lresult == InitResult.OkToMeasure))
                {
                    // The serial-number query runs only after a successful init; whatever text
                    // ExecuteCommand left, even an empty string after a timeout, becomes both
                    // _serialNumber and the parameter object's SpectroSerialNumber.
                    this.ExecuteCommand("00SN");
                    this._serialNumber = this._lastSpectroResponse;
                    this._spectroParameters.SpectroSerialNumber = _serialNumber;

                    // Logging happens once per successful init; the status and calibration-state
                    // logs send further 01dg, 08cg and 05cg queries to the device.
                    this.DumpLog();
                    this.LogStatus("INIT");
                    this.LogSettings("INIT");
                    this.LogCalibrationState("INIT");
                    break;
                } 
            }

            // Returns the last trial's result, so a failure is reported only after all trials
            // failed.
            return lresult;
        }

        /// <summary>
        /// Performs Init process.
        /// </summary>
        /// <returns>Interface result.</returns>
        private InitResult DoInit()
        {
            // Sent in this order by DoSettings; each must answer '<00>' or init stops with
            // FailedCommunicating.
            string[] initCommands = { "0110CF", "0311CF", "0112CF" };
            string spectroType = string.Empty;

            this._logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Entering SpectroDriver.Init"));

            string type = this._spectroParameters.SpectroType;

            this._logEntries.Add(new LogInfoEntry("INIT", "DOINIT", "Spectrotype=" + type));

                // The type is compared upper-cased, so any casing of the one recognised type name
                // matches; any other type leaves spectroType empty and skips the identity check
                // below.
                string ptype = type.ToUpper();
                if (ptype == "X-RITE IVUE")
                {
                    // This expected model string is searched for in the 'sv' reply.
                    spectroType = "X-Rite VS205"; // Only the VS205 has been tested
                }

                InitResult lresult;

                try
                {
                    // Connects only when there is no connection object yet or it reports
                    // disconnected, so repeated Initialize calls reuse an open link.
                    if ((this._myCom == null) || !this._myCom.Connected)
                    {
                        this._logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Not connected yet"));
                        this.Connect();
                    }

                    if (this._myCom.Connected)
                    {
                        this._logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "CE"));

                        // 00ce is sent before the identification query and its own return code is
                        // not checked.
                        this.ExecuteCommand("00ce");

                        // dump prompt so that the identification command gives the right response
                        this._logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "SV"));
                        this.ExecuteCommand("sv");

                        // ProcessInitError sees only the code of the 'sv' reply, since that reply
                        // overwrote the 00ce code.
                        if (!this.ProcessInitError())
                        {
                            return InitResult.FailedCommunicating;
                        }

                        // X-Rite VS205 Softw Rev: 2.21/Software Int. Rev: 2.21/Integrating Sphere 4"
                        // X-Rite VS150 Softw Rev: 2.21/Software Int. Rev: 2.21/Integrating Sphere 2.5"
                        if (!string.IsNullOrEmpty(spectroType))
                        {
                            // Case-insensitive substring check: the reply must contain the
                            // expected model string anywhere, otherwise the link is closed and
                            // FailedIdentification returned.
                            if (this._lastSpectroResponse.ToUpper().IndexOf(spectroType.ToUpper()) == -1)
                            {
                                this._logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Invalid spectro identity:" + this._lastSpectroResponse));
                                this._myCom.Disconnect();
                                return InitResult.FailedIdentification;
                            }
                        }

                        // The firmware text is the upper-cased 'sv' reply with the model string
                        // removed and the rest trimmed; e.g. reply 'ABC REV 2' with model 'ABC'
                        // gives 'REV 2'.
                        this._firmware = this._lastSpectroResponse.ToUpper().Replace(spectroType.ToUpper(), "").Trim();

                        // Any settings command failing aborts init with FailedCommunicating;
                        // ProcessInitError has already closed the link.
                        if (!this.DoSettings(initCommands))
                        {
                            return InitResult.FailedCommunicating;
                        }

                        // CHECK WHETHER CALIBRATION IS NEEDED
                        if (this.GetCalibrationsState())
                        {
                            // All checks in GetCalibrationsState passed, so the device can measure
                            // without calibrating first.
                            this._logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                            return InitResult.OkToMeasure;
                        }
                        else
                        {
                            this._logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized but requires calibration"));
                            // Connected and configured, but one calibration check failed; Reset
                            // maps this to CompletedNotCalibrated.
                            return InitResult.OkToCalibrate;
                        }
                    }
                    else
                    {
                        // Connect returned without an open link; the 'NotConnected' error text is
                        // set and the link is closed again.
                        this.SetErrorText("NotConnected");
                        this._myCom.Disconnect();
                        return InitResult.NotConnected;
                    }
                }
                catch (Exception err)
                {
                    this.SetErrorText("NotConnectedException");
                    this.LogException("INIT", "SETTINGS", "Init failed", err);
                    // The exception message and inner message are joined with no separator, e.g.
                    // 'A' and 'B' give 'AB'.
                    this._lastError = err.Message + (err.InnerException != null ? err.InnerException.Message : string.Empty);
                    this._myCom.Disconnect();
                    // Any exception while connecting or talking to the device is reported as
                    // FailedIdentification, not FailedCommunicating.
                    return InitResult.FailedIdentification;
                }
        }

        /// <summary>
        /// Performs Settings process.
        /// </summary>
        /// <param name="initCommands">Initialize Command list.</param>
        /// <returns>Condition result.</returns>
        private bool DoSettings(string[] initCommands)
        {
            // Stops at the first command whose code is not '<00>', so later commands are not sent;
            // an empty array returns true.
            for (int i = 0; i < initCommands.Length; i++)
            {
                this._logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Setting:" + initCommands[i]));
                // The boolean result is not used; a timeout leaves an empty error code, which
                // ProcessInitError treats as a failure.
                this.ExecuteCommand(initCommands[i]);
                if (!this.ProcessInitError())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Performs InitError process.
        /// </summary>
        /// <returns>Condition result.</returns>
        private bool ProcessInitError()
        {
            // Any code other than '<00>', including the empty string left when no '<..>' code
            // arrived, counts as failure; the link is disconnected so the next trial reconnects.
            if (this._lastSpectroError != XriteVsUsbDriver.ERROR_NO_ERROR)
            {
                this._logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + this._lastSpectroError));
                // The device code itself, e.g. '<05>', is handed to SetErrorText.
                this.SetErrorText(this._lastSpectroError);
                this._myCom.Disconnect();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs Measure start process.
        /// </summary>
        /// <returns>Measure result.</returns>
        protected override MeasureResult MeasureStart()
        {
            // CHECK WHETHER CALIBRATION IS NEEDED
            if (!this.GetCalibrationsState())
            {
                // Refuses to measure when any calibration check fails; the caller gets FailProcess
                // with this text in _lastError instead of an instruction.
                this._lastError = "Measurement not possible: Spectro requires calibration";
                return MeasureResult.FailProcess;
            }

            // Stage 1 arms MeasureNext; without it MeasureNext returns FailUnknownStage.
            this._measureStage = 1;

            this.SetInstructionText("InstrMeas");

            // The measure instruction uses picture id base+1 and the first picture name;
            // pictureNames is filled only by SetPictureNames for the one supported type, so
            // Initialize must have run with that type.
            this._lastInstructionPictureID = 1 + _basePictureID;
            this._lastInstructionPicture = this.pictureNames[0];
            this._lastInstructionShowOnly = false;

            return MeasureResult.ShowInstruction;
        }

        /// <summary>
        /// Performs Measure next process.
        /// </summary>
        /// <returns>Measure result.</returns>
        protected override MeasureResult MeasureNext()
        {
            // Only stage 1 does work and it moves to stage 2 at once, so a second call without a
            // new MeasureStart returns FailUnknownStage.
            if (this._measureStage == 1)
            {
                this._measureStage = 2;

                // clear previous measurement information
                this._lastMeasurementData = string.Empty;
                // Both results are cleared first, so a failed or aborted measurement leaves
                // Measurement returning the empty result.
                this._lastLab65_10 = string.Empty;

                // An abort request is consumed here: the flag is reset and Aborted returned
                // without measuring.
                if (!this._abortNow)
                {
                    // measure
                    if (this.ExecuteCommand("01ma", 10000) && (this._lastSpectroError == ERROR_NO_ERROR))
                    {
                        // The reading counts only when a '<..>' return arrived within 10 seconds
                        // and it was '<00>'; the stored text is the part before that code.
                        this._lastMeasurementData = this._lastSpectroResponse;
                        this._lastLab65_10 = "0,0,0"; // Default value..

                        // read glossmeter
                        if (this.ExecuteCommand("02gr", 2000))
                        {
                            // The glossmeter reply replaces the default whenever any '<..>' return
                            // arrives within 2 seconds; its error code is not compared with
                            // '<00>'.
                            this._lastLab65_10 = this._lastSpectroResponse;
                        }

                        // CHECK WHETHER CALIBRATION IS NEEDED
                        if (this.GetCalibrationsState())
                        {
                            // GetCalibrationsState runs again after the reading; if it now fails,
                            // the reading is still kept but the result becomes OkCalibrateLater.
                            this.LogMeasurement(true);
                            return MeasureResult.OkReflectance;
                        }
                        else
                        {
                            this.LogMeasurement(false);

                            return MeasureResult.OkCalibrateLater;
                        }
                    }
                    else
                    {
                        // After a timeout the code is empty, so SetErrorText gets an empty string;
                        // otherwise it gets the device code.
                        this.SetErrorText(this._lastSpectroError);
                        return MeasureResult.FailNoReflectance;
                    }
                }
                else
                {
                    this._abortNow = false;
                    return MeasureResult.Aborted;
                }
            }

            return MeasureResult.FailUnknownStage;
        }

        /// <summary>
        /// Performs Calibrate first process.
        /// </summary>
        /// <returns>Calibrate result.</returns>
        private CalibrateResult CalibrateFirst()
        {
            // Stage 1 makes the next Calibrate call show the second instruction rather than
            // calibrate.
            this._calibrationStage = 1;

            // Place the spectro on the tile and display the picture on screen
            this.SetInstructionText("InstrCal");

            // Both calibration instructions use picture id base+2 and the second picture name.
            this._lastInstructionPictureID = _basePictureID + 2;
            this._lastInstructionPicture = this.pictureNames[1];
            this._lastInstructionShowOnly = false;
            // Aborted is returned while an instruction is pending; Completed or FailedProcess come
            // only from the final CalibrateNext step.
            return CalibrateResult.Aborted;
        }

        /// <summary>
        /// Performs Calibrate next process.
        /// </summary>
        /// <returns>Calibrate result.</returns>
        private CalibrateResult CalibrateNext()
        {
            // Stage 1, set by CalibrateFirst, only shows the second instruction and moves to stage
            // 2; any other stage, including 0 or 3, runs the calibration below.
            if (this._calibrationStage == 1)
            {
                this._calibrationStage = 2;

                // log information on the status of the spectro.
                this.LogCalibrationState("CALIBRATE");

                this.SetInstructionText("InstrNowCal");

                this._lastInstructionPictureID = _basePictureID + 2;
                this._lastInstructionPicture = this.pictureNames[1];
                // ShowOnly is true here, where the first calibration instruction used false.
                this._lastInstructionShowOnly = true;

                return CalibrateResult.Aborted;
            }
            else 
            {
                // Stage 3 marks the work as done; a failure sets it back to 0, and CalibrateEnd
                // also resets it to 0.
                this._calibrationStage = 3; // finished

                // lDoFullCalibration escalates from the quick verify pass to a full white
                // calibration; lErrorInCalibration stops all further steps and leads to
                // FailedProcess.
                bool lDoFullCalibration = false;
                bool lErrorInCalibration = false;

                #region Do fast calibration
                // Do a full calibration if the value of ambient temp is wrong
                if (!this.CheckAmbientTemp())
                {
                    // CheckAmbientTemp returns false when any of device status bits 0-3 is set,
                    // and then the quick pass is skipped entirely.
                    lDoFullCalibration = true;
                    this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "Requesting full calibration (Ambient temp wrong)"));
                }

                // Deviate results if needed.
                string[] calres = new string[4];
                // Index is mode-1, so modes 1-4 map to slots 0-3; calres uses the same layout for
                // each mode's reply.
                double[] deviate = new double[4];

                if (!lDoFullCalibration)
                {
                    // For each mode
                    for (int mode = 1; mode < 5; mode++)
                    {
                        // Builds '1vw' to '4vw'; each is sent with an 8-second window and
                        // ForceWait, so all 160 polls of 50 ms run even after the return code
                        // arrives.
                        string command = mode.ToString() + "vw";
                        this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "Fast calibration for MODE" + mode.ToString() + " starting."));

                        if (this.ExecuteCommand(command, 8000, true))
                        {
                            if (this._lastSpectroError == XriteVsUsbDriver.ERROR_NO_ERROR)
                            {
                                calres[mode - 1] = this._lastSpectroResponse;
                                // Drops the first two characters of the cleaned reply and parses
                                // the rest as dE; e.g. a remainder '0.08' passes, while '0.20'
                                // exceeds 0.15 and requests full calibration.
                                string mydeltaE = calres[mode - 1].Substring(2);

                                this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "MODE" + mode.ToString() + " reports dE: " + mydeltaE));

                                double dummy = 0;
                                // Parsed with the invariant culture so a '.' decimal point works
                                // under any system locale; unparseable text is a calibration
                                // error, not a full-calibration request.
                                if (double.TryParse(mydeltaE, NumberStyles.Any, CultureInfo.InvariantCulture, out dummy))
                                {
                                    deviate[mode - 1] = dummy;

                                    // 0.15 is the limit both here and in the MODE1 recheck after a
                                    // full calibration.
                                    if (dummy > 0.15f)
                                    {
                                        lDoFullCalibration = true;
                                        this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "dE in MODE" + mode.ToString() + " is > 0.15 (" + dummy.ToString() + "). Requesting full calibration."));
                                    }
                                }
                                else
                                {
                                    lErrorInCalibration = true;
                                }
                            }
                            else
                            {
                                lErrorInCalibration = true;
                            }
                        }
                        else
                        {
                            lErrorInCalibration = true;
                        }

                        if (lErrorInCalibration)
                        {
                            this._logEntries.Add(new LogErrorEntry("CALIBRATION", "MAIN", "Fast calibration for MODE" + mode.ToString() + " ended with failure."));
                        }
                        else
                        {
                            this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "Fast calibration for MODE" + mode.ToString() + " ended okay."));
                        }
                        // The loop stops at the first mode that errors or asks for full
                        // calibration; e.g. a high dE in mode 2 skips modes 3 and 4 and goes
                        // straight to the full pass over all four.
                        if (lErrorInCalibration | lDoFullCalibration)
                        {
                            break;
                        }
                    }

                    // Fast calibration complete
                    if (lErrorInCalibration == false && lDoFullCalibration == false)
                    {
                        this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "Fast calibration: saving calibration timestamp."));
                        // All four modes passed: the current minute count is written with 505cs,
                        // then 03mp is sent, and neither return code is checked.
                        int lmins = this.GetMinsSinceEpoch();
                        // E.g. at minute 1000 the text is '505cs', CR, '1000', and ExecuteCommand
                        // appends a final CR.
                        string lextra_command = "505cs" + XriteVsUsbDriver.CR.ToString() + lmins.ToString();

                        this.ExecuteCommand(lextra_command);
                        this.ExecuteCommand("03mp", 5000);
                    }
                }
                #endregion Do fast calibration

                #region Do full calibration
                // Runs when the temperature check or a quick-pass dE asked for it, and only if the
                // quick pass did not error.
                if (lDoFullCalibration && !lErrorInCalibration)
                {
                    // For each mode, do a white calibration
                    for (int mode = 1; mode < 5; mode++)
                    {
                        this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "Full calibration for MODE" + mode.ToString() + " starting."));

                        // Builds '1cw' to '4cw'; each gets up to 45 seconds but polling stops as
                        // soon as a return code arrives.
                        string command = mode.ToString() + "cw";

                        if (this.ExecuteCommand(command, 45 * 1000, false))
                        {
                            if (this._lastSpectroError == ERROR_NO_ERROR)
                            {
                                // A successful reply just replaces the stored value; unlike the
                                // quick pass, no dE is read from it.
                                calres[mode - 1] = this._lastSpectroResponse;
                            }
                            else
                            {
                                lErrorInCalibration = true;
                            }
                        }
                        else
                        {
                            lErrorInCalibration = true;
                        }

                        if (lErrorInCalibration)
                        {
                            this._logEntries.Add(new LogErrorEntry("CALIBRATION", "MAIN", "Full calibration for MODE" + mode.ToString() + " ended with failure."));
                        }
                        else
                        {
                            this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "Full calibration for MODE" + mode.ToString() + " ended okay."));
                        }
                        if (lErrorInCalibration)
                        {
                            // The first failing mode ends the loop, leaving later modes
                            // uncalibrated and the method heading to FailedProcess.
                            break;
                        }
                    }

                    if (!lErrorInCalibration)
                    {
                        this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "Full calibration: rechecking MODE1 dE."));

                        // Only mode 1 is rechecked after a full calibration, with the same
                        // 8-second forced window and 0.15 dE limit as the quick pass.
                        string command = "1vw";
                        string result = string.Empty;

                        if (this.ExecuteCommand(command, 8000, true))
                        {
                            if (this._lastSpectroError == XriteVsUsbDriver.ERROR_NO_ERROR)
                            {
                                result = this._lastSpectroResponse;
                            }
                            else
                            {
                                lErrorInCalibration = true;
                            }
                        }
                        else
                        {
                            lErrorInCalibration = true;
                        }

                        if (lErrorInCalibration)
                        {
                            this._logEntries.Add(new LogErrorEntry("CALIBRATION", "MAIN", "Full calibration: MODE1 dE check fails."));
                        }

                        if (!lErrorInCalibration)
                        {
                            this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "Full calibration: MODE1 dE: " + result));
                            // Same reply layout as the quick pass: the first two characters are
                            // dropped before parsing.
                            result = result.Substring(2);

                            double dummy = 0;
                            if (double.TryParse(result, NumberStyles.Any, CultureInfo.InvariantCulture, out dummy))
                            {
                                // A recheck dE above 0.15 or an unparseable value fails the whole
                                // calibration, even though all four full calibrations returned
                                // '<00>'.
                                if (dummy > 0.15f)
                                {
                                    lErrorInCalibration = true;
                                }
                            }
                            else
                            {
                                lErrorInCalibration = true;
                            }
                        }

                        // Okay, store calibration results!
                        if (!lErrorInCalibration)
                        {
                            this._logEntries.Add(new LogVerboseEntry("CALIBRATION", "MAIN", "Full calibration: saving calibration timestamp."));

                            // One minute count is taken once and written with both 504cs and
                            // 505cs, so the two stored values match; the quick pass writes only
                            // 505cs.
                            int lmins = this.GetMinsSinceEpoch();

                            command = "504cs" + XriteVsUsbDriver.CR.ToString() + lmins.ToString();
                            this.ExecuteCommand(command);

                            command = "505cs" + XriteVsUsbDriver.CR.ToString() + lmins.ToString();
                            this.ExecuteCommand(command);

                            this.ExecuteCommand("03mp", 5000);
                        }
                    }
                }
                #endregion Do full calibration

                // SetErrorText gets whatever code the last command left, which is '<00>' when only
                // the dE limit failed.
                if (lErrorInCalibration)
                {
                    this._logEntries.Add(new LogErrorEntry("CALIBRATION", "MAIN", "Calibration failed."));
                    this.SetErrorText(this._lastSpectroError);
                    // Stage 0 is not 1, so a further Calibrate call without StartInstrument would
                    // run the calibration again straight away.
                    this._calibrationStage = 0;
                    this.DumpLog();
                    return CalibrateResult.FailedProcess;
                }
                else
                {
                    this._logEntries.Add(new LogInfoEntry("CALIBRATION", "MAIN", "Calibration succesfull!"));
                }

                this.DumpLog();
                // SaveResults, handled by CalibrateEnd, is what returns CompletedWithSave.
                return CalibrateResult.Completed;
            }
        }

        /// <summary>
        /// Performs GetMinsSinceEpoch process.
        /// </summary>
        /// <returns>Integer minutes since epoch.</returns>
        private int GetMinsSinceEpoch()
        {
            DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Rounds the span to whole minutes, half away from zero, e.g. 90.5 becomes 91; an int
            // holds minute counts for about four thousand years after 1970.
            return (int)Math.Round((DateTime.Now - Epoch).TotalMinutes, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Performs DevPowerOnHours process.
        /// </summary>
        /// <returns>Integer power on hours.</returns>
        private int DevPowerOnHours()
        {

            int powerOnHours = 0;

            // Returns 0 when the command times out, the code is not '<00>' or the reply is not a
            // plain decimal integer, since TryParse also sets 0 on failure.
            if (this.ExecuteCommand("02dg"))
            {
                if (this._lastSpectroError == XriteVsUsbDriver.ERROR_NO_ERROR)
                {
                    int.TryParse(this._lastSpectroResponse, out powerOnHours);
                }
            }

            return powerOnHours;
        }

        /// <summary>
        /// Performs Calibrate end process.
        /// </summary>
        /// <returns>Calibrate result.</returns>
        private CalibrateResult CalibrateEnd()
        {
            // Ends the sequence at stage 0; the only device traffic is from the two logs, which
            // send 01dg, 08cg and 05cg queries.
            this._calibrationStage = 0;

            // Also log status and calibration state.
            this.LogStatus("CALIBRATE");
            this.LogCalibrationState("CALIBRATE");
            return CalibrateResult.CompletedWithSave;
        }

        /// <summary>
        /// Performs Connect process.
        /// </summary>
        /// <returns>Condition result.</returns>
        private bool Connect()
        {
            // The class is forced to USB before CreateConnectionDevice, so the check below fails
            // only if the created object reports another class, which throws
            // SpectroDriverException.
            _spectroParameters.ConnectionDeviceClass = Interop.ParameterEnumerations.ConnectionDeviceClasses.USB;

            this.CreateConnectionDevice();

            if (_myCom.DeviceClass == Interop.ParameterEnumerations.ConnectionDeviceClasses.USB) // USB
            {

                // The parameter list is read, changed and assigned back, so both match keys are
                // present afterwards whether or not they existed before.
                System.Collections.SortedList cp = _myCom.ConnectionParameters;

                string dbmf = string.Empty; 
                string dbmt = string.Empty;     
                
                string type = this._spectroParameters.SpectroType;

                // Compared case-sensitively; for any other type both match values stay empty
                // strings.
                if (type == "X-Rite IVue")
                {
                    dbmf = "DeviceID";
                    dbmt = "VID_0765&PID_3000";
                }

                // need to set these parameters to the correct values for USB device

                // the device id field is the one returned by the USB device in response to the standard device descriptor request
                // for the manufacturer of the device

                if (cp.ContainsKey("deviceUSBmatchfield"))
                {
                    // The match field names the descriptor field to compare, here 'DeviceID', and
                    // the match-to value is the text expected in it.
                    cp["deviceUSBmatchfield"] = dbmf;
                }
                else
                {
                    cp.Add("deviceUSBmatchfield", dbmf);
                }

                // the device usb match to must be set to the maufacturer information expected to be returned by the device
                if (cp.ContainsKey("deviceUSBmatchto"))
                {
                    cp["deviceUSBmatchto"] = dbmt;
                }
                else
                {
                    cp.Add("deviceUSBmatchto", dbmt);
                }

                _myCom.ConnectionParameters = cp;

                // Returns true once Connect on _myCom returns; whether the link really opened is
                // checked by the caller through _myCom.Connected.
                this.USBConnect();

                return true;
            }

            throw new SpectroDriverException("Only USB class allowed");
        }

        /// <summary>
        /// Performs USB Connect process.
        /// </summary>
        private void USBConnect()
        {
            _myCom.Connect();
        }

        /// <summary>
        /// Performs Execute Command process.
        /// </summary>
        /// <param name="command">Command parameter.</param>
        /// <returns>Condition result.</returns>
        private bool ExecuteCommand(string command)
        {
            // Uses _defaultWaitTime without ForceWait, so polling ends at the first return code.
            return this.ExecuteCommand(command, _defaultWaitTime, false);
        }

        /// <summary>
        /// Performs Execute Command process.
        /// </summary>
        /// <param name="command">Command parameter.</param>
        /// <param name="WaitTime">Wait time.</param>
        /// <returns>Condition result.</returns>
        private bool ExecuteCommand(string command, int WaitTime)
        {
            // Same as above with a window chosen by the caller.
            return this.ExecuteCommand(command, WaitTime, false);
        }
        /// <summary>
        /// Performs Execute Command process.
        /// </summary>
        /// <param name="command">Command parameter.</param>
        /// <param name="waitTime">Wait time.</param>
        /// <param name="ForceWait">If need a forcing.</param>
        /// <returns>Condition result.</returns>
        private bool ExecuteCommand(string command, int waitTime, bool ForceWait)
        {
            // Windows below one second are raised to 1000 ms, e.g. 200 becomes 1000, so every
            // command gets at least 20 polls of 50 ms.
            if (waitTime < 1000)
            {
                waitTime = 1000;
            }

            this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Sending: " + command));
            this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "WAITTIME", waitTime.ToString()));

            // Cleared before sending so a failed write leaves no reply from the previous command.
            this._lastSpectroResponse = string.Empty;
            this._lastSpectroRawResponse = string.Empty;

            if (!string.IsNullOrEmpty(command))
            {
                // append terminator as required by this spectrophotometer
                command += XriteVsUsbDriver.CR.ToString();
            }

            // WriteData returning 0 counts as sent; any other value is logged as unsent and makes
            // the method return false.
            bool commandWasSend = _myCom.WriteData(command) == 0;

            if (commandWasSend)
            {
                this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "command was send"));
            }
            else
            {
                this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", "Error: command was NOT send"));
            }

            // The purpose of this function is to wait for a response from the spectro,
            // if the command is empty we are not waiting for a response
            if (string.IsNullOrEmpty(command))
            {
                // Reached only for a null or empty command, since a non-empty one now ends with
                // CR; nothing is read, and _lastSpectroError keeps its earlier value.
                return commandWasSend; // should be true
            }

            bool foundCommandReturn = false;

            if (commandWasSend)
            {
                try
                {
                    this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "reading response"));

                    this._lastSpectroResponse = "";
                    this._lastSpectroRawResponse = string.Empty;

                    // keep polling the device until a command return arrives or the wait time has passed
                    int tt = waitTime;
                    // Makes the 'Received' entry appear once even when ForceWait keeps polling
                    // after the code arrived.
                    bool addVerboseWhenFound = false;

                    // Let thread sleep for a moment
                    do
                    {
                        // tt counts the window down in 50 ms steps; e.g. 1000 ms gives at most 20
                        // reads.
                        Thread.Sleep(50);
                        tt -= 50;

                        // Each poll replaces the stored reply with the latest read, so after a
                        // ForceWait window the kept text is the final read, not the first one that
                        // held a code.
                        this._lastSpectroResponse = _myCom.ReadData();
                        this._lastSpectroRawResponse = this._lastSpectroResponse;

                        // Any '<' marks a command return; the code itself is parsed later from the
                        // last '<..>' pair.
                        if (this._lastSpectroResponse.IndexOf("<") >= 0)
                        {
                            // We got something after the execution delay
                            // Assume the first thing we got wahs the error code.

                            if (!addVerboseWhenFound)
                            {
                                this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Received command return."));
                                addVerboseWhenFound = true;
                            }

                            foundCommandReturn = true;
                            // Without ForceWait the first read holding '<' ends polling; with it
                            // the loop runs the whole window.
                            if (!ForceWait)
                            {
                                break;
                            }
                        }
                    }
                    while (tt > 0);

                    this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Received: " + this._lastSpectroResponse));

                    // Back to direct mode
                    this._myCom.WriteData(null); // no command, but will look for data from device
                }
                catch (Exception exc)
                {
                    // Any exception while polling returns false at once; _lastSpectroError is not
                    // updated, so it still holds the previous command's code.
                    this._lastError = exc.Message;
                    this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.Message));

                    if (exc.InnerException != null)
                    {
                        this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.InnerException.Message));
                    }

                    this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.StackTrace));

                    return false;
                }
            }

            // CR and LF are removed from the whole reply before parsing, e.g. '12,34\r\n<00>\r\n'
            // becomes '12,34<00>'.
            this._lastSpectroResponse = this._lastSpectroResponse.Replace("\r", "");
            this._lastSpectroResponse = this._lastSpectroResponse.Replace("\n", "");

            // Empty when no complete '<..>' pair exists, e.g. after a timeout.
            this._lastSpectroError = this.ExtractErrorCode(this._lastSpectroResponse);

            if (this._lastSpectroError != "")
            {
                // Cuts at the first '<', so '12,34<00>' leaves '12,34' in _lastSpectroResponse
                // while the raw copy keeps everything.
                int errCodePos = this._lastSpectroResponse.IndexOf("<");
                if (errCodePos >= 0)
                {
                    this._lastSpectroResponse = this._lastSpectroResponse.Substring(0, errCodePos);
                }
            }

            // check for general error and clear it, otherwise errors will continue to accumulate and
            // create spurious error messages for the next command
            if (!string.IsNullOrEmpty(this._lastSpectroError))
            {
                // Any code other than '<00>' is followed by a direct CE write and a null write,
                // which neither wait for a reply nor change the stored reply and code.
                if (this._lastSpectroError != XriteVsUsbDriver.ERROR_NO_ERROR)
                {
                    // Send CE command to clear error buffer
                    this._myCom.WriteData("CE" + XriteVsUsbDriver.CR.ToString());
                    this._myCom.WriteData(null); // no command, but will look for data from device
                }
            }

            // True only if the write succeeded and some read contained '<'; the code may still be
            // an error, so callers compare _lastSpectroError with '<00>' separately.
            if (commandWasSend && foundCommandReturn)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Spectrode Raw Response Containst se process.
        /// </summary>
        /// <param name="val">Value to search for.</param>
        /// <returns>Condition result.</returns>
        private bool SpectroRawResponseContains(string val)
        {
            // Removes the code text from the raw reply before searching, e.g. raw '00<00>' with
            // code '<00>' leaves '00'; the code must be non-empty, because String.Replace throws
            // ArgumentException for an empty old value.
            return this._lastSpectroRawResponse.Replace(this._lastSpectroError, "").Contains(val);
        }

        /// <summary>
        /// Gets Calibrations state.
        /// </summary>
        /// <returns>Condition result.</returns>
        protected override bool GetCalibrationsState()
        {
            // Checks run in order and stop at the first failure, skipping later device queries; a
            // full pass sends 08cg, 01dg and four 05cg queries.
            if (!this.CheckCalibrationReturnStatus())
            {
                return false;
            }

            if (!this.CheckAmbientTemp())
            {
                return false;
            }

            if (!this.CheckLastCalibrationTime(1))
            {
                return false;
            }

            if (!this.CheckLastCalibrationTime(2))
            {
                return false;
            }

            if (!this.CheckLastCalibrationTime(3))
            {
                return false;
            }

            if (!this.CheckLastCalibrationTime(4))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs Calibration return status check.
        /// </summary>
        /// <returns>Condition result.</returns>
        private bool CheckCalibrationReturnStatus()
        {
            // True means the status check passed; it stays false on a timeout, a code other than
            // '<00>' or a reply without '00'.
            bool isCalibrationNeeded = false;

            // check whether device requires calibration
            if (this.ExecuteCommand("08cg") && (this._lastSpectroError == ERROR_NO_ERROR))
            {
                 // '00' is looked for anywhere in the raw reply minus the code; e.g. raw '01<00>'
                 // leaves '01' and fails.
                 if (!this.SpectroRawResponseContains("00"))
                 {
                    // The error text key is the cleaned reply plus '_08CG', e.g. '01_08CG'.
                    this.SetErrorText(this._lastSpectroResponse + "_08CG"); // manual calibration needed
                }
                else
                {
                    isCalibrationNeeded = true;
                }
            }

            if (isCalibrationNeeded)
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "08CG CALIBRATION STATUS", "Status okay (no calibration needed)"));
            }
            else
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "08CG CALIBRATION STATUS", "Status :calibration needed, value: " + this._lastSpectroResponse));
            }

            // Each check flushes its log entries at once through DumpLog.
            this.DumpLog();
            return isCalibrationNeeded;
        }

        /// <summary>
        /// Check LastCalibration time process.
        /// </summary>
        /// <param name="mode">Mode parameter.</param>
        /// <returns>Condition result.</returns>
        private bool CheckLastCalibrationTime(int mode)
        {
            bool isCalibrationNeeded = false;

            // Step 2
            // Obtain last calibration time
            string commandstring = mode.ToString() + "05cg";
            // The query is the mode digit followed by '05cg', e.g. '305cg' for mode 3, and its
            // cleaned reply must be a decimal minute count.
            if (this.ExecuteCommand(commandstring) && (this._lastSpectroError == ERROR_NO_ERROR))
            {
                int calibrationTimeStamp = 0;
                if (int.TryParse(this._lastSpectroResponse, out calibrationTimeStamp))
                {
                    // E.g. now 1,000,000 and stored 995,000 give 5,000 minutes, inside the
                    // 10,080-minute week, so the mode passes; a stored value in the future gives a
                    // negative span and fails.
                    int minutesSinceLastCalibration = this.GetMinsSinceEpoch() - calibrationTimeStamp;
                    if (minutesSinceLastCalibration < (1 * 7 * 24 * 60) && minutesSinceLastCalibration >= 0) // 1 Week since last calibration
                    {
                        isCalibrationNeeded = true;
                    }
                }
            }

            // log result
            if (isCalibrationNeeded) // Found a mode with okay calibration time
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "05CG CALIBRATION TIMING", "Status okay for mode: " + mode.ToString()));
            }
            else
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "05CG CALIBRATION TIMING", "Status time expired for mode: " + mode.ToString()));
            }

            this.DumpLog();
            return isCalibrationNeeded;
        }

        /// <summary>
        /// Performs Ambient temp check.
        /// </summary>
        /// <returns>Condition result.</returns>
        private bool CheckAmbientTemp()
        {
            // True means the temperature check passed; it starts true and turns false only when
            // status bits 0-3 are not all zero.
            bool isCalibrationNeeded = true;

            // Step 1
            // Obtain whether heater for each mode is there and enough ambient temp.
            // bits 4,5,6,7 not important always off.
            if ((this.GetDeviceStatus() & 0x0000000F) != 0)
            {
                // E.g. status 0x204 masks to 0x4 and fails, while 0x200 masks to 0 and passes; a
                // failed status read yields 0 from GetDeviceStatus and therefore passes.
                isCalibrationNeeded = false;
            }

            // Log result
            if (isCalibrationNeeded)
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "01DG (bits 0-3)", "Ambient temp okay for all modes."));
            }
            else
            {
                this._logEntries.Add(new LogInfoEntry("STATUSCHECK", "01DG (bits 0-3)", "Ambient temp wrong for one or more modes."));
            }

            this.DumpLog();
            return isCalibrationNeeded;
        }

        /// <summary>
        /// Gets Device Status.
        /// </summary>
        /// <returns>Integer condition result.</returns>
        private int GetDeviceStatus()
        {
            // Defaults to 0 when 01dg gets no return code or the reply is not hexadecimal; the
            // error code itself is not checked.
            int devstatus = 0;
            if (this.ExecuteCommand("01dg"))
            {
                int deviceStatus = -1;

                string newspectroresponse = this._lastSpectroResponse;

                // E.g. '0x00000A01' becomes '00000A01' and parses to 2561; eight hex digits with
                // the top bit set parse to a negative int.
                if (newspectroresponse.StartsWith("0x")) // strip the hex prefix before parsing
                {
                    newspectroresponse = newspectroresponse.Substring(2);
                }

                // AllowHexSpecifier accepts hex digits only, so any sign, space or other prefix
                // makes parsing fail and leaves 0.
                if (int.TryParse(newspectroresponse, NumberStyles.AllowHexSpecifier, null, out deviceStatus))
                {
                    devstatus = deviceStatus;
                }
            }

            return devstatus;
        }

        /// <summary>
        /// Performs Load Messages process.
        /// </summary>
        private void LoadMessages()
        {
            string type = this._spectroParameters.SpectroType;

            // load the correct set of instructional messages for this Xrite device.
            // So far only Ivue is tested well!!
            Assembly asm = this.GetType().Assembly;
            // The resource base name is the same in both branches, so every type loads the same
            // namespace-qualified resource set from this assembly.
            string mf = "MessagesIVUE";

            if (type == "X-Rite IVue")
            {
                mf = "MessagesIVUE";
            }

            this._messageManager = new System.Resources.ResourceManager(
                typeof(XriteVsUsbDriver).Namespace + "." + mf, asm);
        }

        /// <summary>
        /// Sets Picture Names.
        /// </summary>
        private void SetPictureNames()
        {
            // Exact, case-sensitive match; for any other type pictureNames is not assigned, and
            // the instruction methods index into it.
            if (this._spectroParameters.SpectroType == "X-Rite IVue")
            {
                this.pictureNames = this.XR_IVUE_pictures;
            }
        }

        /// <summary>
        /// Extracts error code.
        /// </summary>
        /// <param name="buffer">Buffer Memory.</param>
        /// <returns>String result.</returns>
        private string ExtractErrorCode(string buffer)
        {
            // finds an error within XXX<YY>
            // returns the error string <YY> if one is found, "" if not
            int startPos = buffer.LastIndexOf("<");
            // E.g. '12,34<00>' has '<' at 5 and '>' at 8, giving Substring(5, 4), which is '<00>'.
            if (startPos == -1)
            {
                return "";
            }

            int endPos = buffer.LastIndexOf(">");
            // A '>' that does not come after the last '<', e.g. in 'a>b<', yields no code.
            if (startPos >= endPos)
            {
                return "";
            }

            return buffer.Substring(startPos, endPos - startPos + 1);
        }

        /// <summary>
        /// Performs Log Settings process.
        /// </summary>
        /// <param name="action">Action parameter.</param>
        private void LogSettings(string action)
        {
            // Only flushes the log; no settings are queried.
            this.DumpLog();
        }

        /// <summary>
        /// Performs Log Status process.
        /// </summary>
        /// <param name="action">Action parameter.</param>
        private void LogStatus(string action)
        {
            // Probeer dit met try/catch te doen voor het geval dat het device het niet doet.
            try
            {
                // A failed status read gives 0, so no bits are logged.
                int result = this.GetDeviceStatus();
                int[] aieee = { result };
                string hstatus = string.Empty;
                // A BitArray built from one int holds its 32 bits with index 0 as the least
                // significant, e.g. 0x201 sets indexes 0 and 9.
                BitArray bitarray = new BitArray(aieee);

                #region bit reporting.
                if (bitarray.Get(0))
                {
                    hstatus = "State Bit 0: MODE1 dT > 12 degrees";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(1))
                {
                    hstatus = "State Bit 1: MODE2 dT > 12 degrees";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(2))
                {
                    hstatus = "State Bit 2: MODE3 dT > 12 degrees";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(3))
                {
                    hstatus = "State Bit 3: MODE4 dT > 12 degrees";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(4))
                {
                    hstatus = "State Bit 4: MODE1 measurements > 500";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(5))
                {
                    hstatus = "State Bit 5: MODE2 measurements > 500";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(6))
                {
                    hstatus = "State Bit 6: MODE3 measurements > 500";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(7))
                {
                    hstatus = "State Bit 7: MODE4 measurements > 500";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(8))
                {
                    hstatus = "State Bit 8: ALL MODE measurements > 1000";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(9))
                {
                    hstatus = "State Bit 9: HEATER1 below temp";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(10))
                {
                    hstatus = "State Bit 10: HEATER1 above temp";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(11))
                {
                    hstatus = "State Bit 11: HEATER2 below temp";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(12))
                {
                    hstatus = "State Bit 12: HEATER2 above temp";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(13))
                {
                    hstatus = "State Bit 13: HEATERS are shutdown";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(14))
                {
                    hstatus = "State Bit 14: Internal temp unstable";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                // Values not important: 15 Reserved
                if (bitarray.Get(16))
                {
                    hstatus = "State Bit 16: LED efficiency below 80%";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(17))
                {
                    hstatus = "State Bit 17: Collector lens may be dirty";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(18))
                {
                    hstatus = "State Bit 18: Gloss lens may be dirty";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(19))
                {
                    hstatus = "State Bit 19: Cal plaque, lenses may be dirty";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(20))
                {
                    hstatus = "State Bit 20: Unknown Reason";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(21))
                {
                    hstatus = "State Bit 21: Communication to Acquisition board is broken";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(22))
                {
                    hstatus = "State Bit 22: Chassis temperature is below 10 C";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(23))
                {
                    hstatus = "State Bit 23: Chassis temperature is over 40 C";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(24))
                {
                    hstatus = "State Bit 24: 24V input too high";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(25))
                {
                    hstatus = "State Bit 25: 12V input too high";
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(26))
                {
                    hstatus = "State Bit 26: 24V input too low";
                    // Bit 26 is logged at info level; the other reported bits are error entries.
                    this._logEntries.Add(new LogInfoEntry(action, "DEVICE STATUS", hstatus));
                }

                if (bitarray.Get(27))
                {
                    hstatus = "State Bit 27: 12V input too low";
                    // Bit 15 and bits 28-31 are not reported.
                    this._logEntries.Add(new LogErrorEntry(action, "DEVICE STATUS", hstatus));
                }
                #endregion // bit reporting
            }
            catch (Exception e)
            {
                // Any exception is logged and the method still flushes the log below.
                this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG BATTERY STATE", e.Message));
            }

            this.DumpLog();
        }

        /// <summary>
        /// Performs LogCalibrationState process.
        /// </summary>
        /// <param name="action">Action parameter.</param>
        private void LogCalibrationState(string action)
        {
            try
            {
                // Only the arrival of a return code is checked; a reply carrying an error code
                // still reaches the switch.
                if (this.ExecuteCommand("08cg"))
                {
                    // The first two characters pick the message; any other value, such as '00',
                    // keeps 'no calibration needed', and a reply shorter than two characters
                    // throws into the catch below.
                    string statepart0 = this._lastSpectroResponse.Substring(0, 2);
                    string state = "no calibration needed";

                    // note: white cal covers dark cal
                    switch (statepart0)
                    {
                        case "01":
                            {
                                state = "white calibration needed";
                                break;
                            }

                        case "02":
                            {
                                state = "black calibration needed (contact X-Ritë)";
                                break;
                            }

                        case "03":
                            {
                                state = "black and white calibration needed (contact X-Rite)";
                                break;
                            }
                    }

                    this._logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", state + " (received: " + this._lastSpectroResponse + ")"));
                }
                else
                {
                    this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", "ExecuteCommand failed"));
                }

                // Duplicated, but it makes perfect sense: both statuscheck and log should be handled seperately.

                if (!this.CheckAmbientTemp())
                {
                    // Repeats the 01dg query that GetCalibrationsState makes, adding an error
                    // entry when the temperature check fails.
                    this._logEntries.Add(new LogErrorEntry(action, "CALIBRATION STATUS", "Ambient temperature wrong"));
                }

                // All four modes are checked here, unlike GetCalibrationsState, which stops at the
                // first failing mode.
                for (int m = 1; m < 5; m++)
                {
                    if (!this.CheckLastCalibrationTime(m))
                    {
                        this._logEntries.Add(new LogErrorEntry(action, "CALIBRATION STATUS", "MODE" + m.ToString() + " calibration was longer then 1 week ago."));
                    }
                }
            }
            catch (Exception e)
            {
                this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", e.Message));
            }

            this.DumpLog();
        }
    }
}
