/*
 * Adapts a connected XriteCI64UV instrument to the spectro-driver interface, reporting each step
 * through result codes and log entries that DumpLog flushes. Initialize opens a fresh connection,
 * reads the serial number and hardware revision, and reports whether calibration is needed.
 * Calibration and measurement are stage machines driven by repeated calls. For calibration,
 * Calibrate(MeasureFirst) shows an instruction and sets stage 1, the next MeasureNext runs the
 * device calibration, and a further MeasureNext checks the result. For measurement, MeasureStart
 * arms measuring, MeasureNext takes the sample into two float arrays, and Measurement wraps those
 * arrays. Abort, Release and Dispose reset or tear down this state.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XriteICI64UVDriver
{
    internal class XriteICI64UVDriver : SPM_XRite_Driver, Interop.Spectros.Interfacing.ISpectroDriver, System.IDisposable
    {
        /// <summary>
        /// Null while no connection is open. Only Initialize and Release assign it, and Dispose
        /// reaches it through Release.
        /// </summary>
        private XriteCI64UV _currentDevice;
        private int _sampleCount;
        /// <summary>
        /// Filled through GetSample in MeasureNext and read by Measurement. MeasureStart clears
        /// this first array.
        /// </summary>
        private float[] _sampleDataInc;
        private float[] _sampleDataEx;

        #region Properties
        public System.Collections.Generic.Dictionary<string, string> CalibrationStatusData { get; set; }
        public Interop.Communications.IConnectionDevice Device { get; set; }
        public Interop.Spectros.Interfacing.ISpectroFeatures Features { get; set; }
        #endregion

        #region Constructor and Destructor

        //Constructor
        public XriteICI64UVDriver()
        {
            // LoadMessages runs at construction, so _messageManager is already set before any
            // calibration or measurement stage runs.
            Features = new Interfacing.SpectroFeatures(false, true, true, false, false, false, true, true);
            LoadMessages();
        }
        #endregion

        public override void Dispose()
        {
            // Release runs only with an open device; base cleanup always follows.
            if (_currentDevice != null)
                Release();
            base.Dispose();
        }

        #region Methods

        #region Init, release, detect
        protected override Interop.Spectros.Interfacing.InitResult Initialize()
        {
            // Any existing connection is closed first, so every Initialize starts with a new
            // device object.
            if (_currentDevice != null)
            {
                _currentDevice.Close();
                _currentDevice = null;
            }
            if (_currentDevice == null)
            {
                _logEntries.Add(new Logging.LogVerboseEntry("INIT", "CONNECT TO CI64UV", ""));
                // Drops any calibration sequence left over from an earlier connection.
                _calibrationStage = 0;
                _currentDevice = new XriteCI64UV();
                // On a failed Open, SetupFailed is returned before the serial number and firmware
                // are read.
                if (!_currentDevice.Open())
                {
                    _logEntries.Add(new JaltaVan.Valviza.Devices.Logging.LogVerboseEntry("INIT", "UNABLE TO CONNECT TO CI64UV", ""));
                    return Interop.Spectros.Interfacing.InitResult.SetupFailed;
                }
                DumpLog();
            }
            
            if (_currentDevice != null)
            {
                _logEntries.Add(new Logging.LogVerboseEntry("INIT", "INITIALZE CI64UV", ""));
                _serialNumber = _currentDevice.SerialNumber;
                _firmware = _currentDevice.HardwareRevision;
                DumpLog();
                // Returns Succeeded only when the device reports no calibration need; otherwise
                // control falls through to SpectroCalibrationNeeded.
                if (!_currentDevice.NeedsCalibration) return Interop.Spectros.Interfacing.InitResult.Succeeded;
            }
            else
            {
                _logEntries.Add(new JaltaVan.Valviza.Devices.Logging.LogVerboseEntry("INIT", "INITIALZE CI64UV", "Spectro Not Found"));
                DumpLog();
                return Interop.Spectros.Interfacing.InitResult.SpectroNotFound;
            }

            return Interop.Spectros.Interfacing.InitResult.SpectroCalibrationNeeded;
        }

        public Interop.Spectros.Interfacing.ReleaseResult Release()
        {
            // With no device the close is skipped, but the log is still flushed and closed and
            // Succeeded is returned.
            if (_currentDevice != null)
            {
                _logEntries.Add(new Logging.LogVerboseEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice"));

                _currentDevice.Close();
                _currentDevice = null;
            }
            DumpLog();
            CloseLog();
            return global::JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.ReleaseResult.Succeeded;
        }

        protected override bool SpectroConnected()
        {
            // Both an existing device object and its own IsConnected flag are required.
            return _currentDevice != null && _currentDevice.IsConnected;
        }
        #endregion

        #region Calibrations
        public Interop.Spectros.Interfacing.CalibrateResult Calibrate(global::JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.CalibrationStage stage)
        {
            // CalibrationEnd is handled before the device check, so it succeeds even when no
            // device is open.
            if (stage == global::JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.CalibrationStage.CalibrationEnd) return CalibrateEnd();

            if (_currentDevice == null) return Interop.Spectros.Interfacing.CalibrateResult.SpectroDeviceNotInitialized;

            ClearState();

            if (stage == Interop.Spectros.Interfacing.CalibrationStage.MeasureFirst)
                return CalibrateFirst();
            else if (stage == Interop.Spectros.Interfacing.CalibrationStage.MeasureNext)
                return CalibrateNext();

            // Stages other than MeasureFirst, MeasureNext and CalibrationEnd end here.
            return Interop.Spectros.Interfacing.CalibrateResult.UnknownStageRequested;
        }



        private Interop.Spectros.Interfacing.CalibrateResult CalibrateFirst()
        {
            // Stage 1 arms CalibrateNext. Nothing is sent to the device yet; the user only gets
            // the instruction text and picture.
            _calibrationStage = 1;

            SetInstructionText("InstrCal");
            
            
            // Picture IDs are offsets from _basePictureID: +1 for calibration and +2 for
            // measurement.
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = "CI64UVcalibrate.bmp";
            _lastInstructionShowOnly = false;

            return Interop.Spectros.Interfacing.CalibrateResult.CalibrationInProgress;
        }

        private Interop.Spectros.Interfacing.CalibrateResult CalibrateNext()
        {
            if (_calibrationStage == 1)
            {
                // The stage is cleared before the device call. If Calibrate throws, the next
                // MeasureNext returns UnknownStageRequested and the sequence must restart with
                // MeasureFirst.
                _calibrationStage = 0;
                _logEntries.Add(new Logging.LogVerboseEntry("CALIBRATE", "START CALIBRATION OF CI64UV", ""));
                
                try
                {
                    // Only the two device exceptions below are caught, and both map to
                    // SpectroDeviceNotCalibrated. Any other exception leaves the method with the
                    // stage at 0.
                    _currentDevice.Calibrate();
                    _calibrationStage = 2;
                }
                catch (DeviceNotCalibratedException e)
                {
                    LogException("CALIBRATE", "CALIBRATE", "CALIBRATE failed", e);
                    DumpLog();
                    return Interop.Spectros.Interfacing.CalibrateResult.SpectroDeviceNotCalibrated;
                }
                catch (DeviceNotConnectedException e)
                {
                    LogException("CALIBRATE", "CALIBRATE", "CALIBRATE failed", e);
                    DumpLog();
                    return Interop.Spectros.Interfacing.CalibrateResult.SpectroDeviceNotCalibrated;
                }

                // CalibrationInProgress asks the caller for one more MeasureNext, which runs the
                // stage 2 check.
                return Interop.Spectros.Interfacing.CalibrateResult.CalibrationInProgress;
            }
            else if (_calibrationStage == 2)
            {
                // On failure the stage stays 2, so another MeasureNext repeats this check without
                // calibrating again.
                if (_currentDevice.NeedsCalibration)
                {
                    _logEntries.Add(new JaltaVan.Valviza.Devices.Logging.LogInfoEntry("CALIBRATE", "CALIBRATION FAILED", ""));
                    DumpLog();
                    return Interop.Spectros.Interfacing.CalibrateResult.SpectroDeviceNotCalibrated;
                }
                else
                {
                    _logEntries.Add(new JaltaVan.Valviza.Devices.Logging.LogInfoEntry("CALIBRATE", "CALIBRATION SUCCEEDED", ""));
                    DumpLog();
                    _calibrationStage = 0;
                    return Interop.Spectros.Interfacing.CalibrateResult.SpectroDeviceCalibrated;
                }
            }
            // Reached at stage 0, for example after Abort, CalibrateEnd or a thrown calibration.
            return Interop.Spectros.Interfacing.CalibrateResult.UnknownStageRequested;
        }

        private Interop.Spectros.Interfacing.CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;
            return Interop.Spectros.Interfacing.CalibrateResult.CalibrationEnded;
        }

        protected override bool GetCalibrationsState()
        {
            if (_currentDevice == null) return false;
            // A missing device counts as not calibrated.
            return !_currentDevice.NeedsCalibration;
        }

        public void Abort()
        {
            // After Abort, every MeasureNext returns UnknownStageRequested until a first stage is
            // requested again.
            _calibrationStage = 0;
            _measureStage = 0;
        }
        #endregion

        #region Corrections
        public Interop.Spectros.Interfacing.DBClearResult DBClear(global::JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.DBClearStage stage)
        {
            // Every stage gets NextStageMeasure, and no device call is made.
            return Interop.Spectros.Interfacing.DBClearResult.NextStageMeasure;
        }
        #endregion

        #region Measurement

        protected override Interop.Spectros.Interfacing.MeasureResult MeasureEnd()
        {
            _measureStage = 0;
            return Interop.Spectros.Interfacing.MeasureResult.MeasurementEnded;
        }

        protected override Interop.Spectros.Interfacing.MeasureResult MeasureStart()
        {
            // Stage 1 lets exactly one MeasureNext take a sample.
            _measureStage = 1;
            
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = _basePictureID + 2;
            _lastInstructionPicture = "CI64UVmeasure.bmp";
            _lastInstructionShowOnly = true;
            
            // Drops the previous first sample array and count, so a failed MeasureNext does not
            // leave the last run's values there.
            _sampleDataInc = null;
            _sampleCount = 0;
            return Interop.Spectros.Interfacing.MeasureResult.MeasurementInProgress;
        }

        protected override Interop.Spectros.Interfacing.MeasureResult MeasureNext()
        {
            // Cleared on every call, so a failed or out-of-stage call does not carry over the
            // previous run's properties.
            _lastMeasurementProperties = null;
            if (_measureStage == 1)
            {
                // The stage moves to 2 before measuring. A second MeasureNext without a new
                // MeasureStart therefore returns UnknownStageRequested, whether or not this one
                // succeeded.
                _measureStage = 2;
                try
                {
                    _logEntries.Add(new Logging.LogVerboseEntry("MEASUREMENT", "START MEASUREMENT", ""));

                    _currentDevice.Measure();
                    _sampleCount = _currentDevice.SampleCount;
                    // GetSample writes both arrays through out parameters, replacing whatever they
                    // held.
                    _currentDevice.GetSample(out _sampleDataInc, out _sampleDataEx);
                    _lastMeasurementProperties = new System.Collections.Generic.Dictionary<string, string>();
                    _lastMeasurementProperties["Calibration Setting"] = "White calibration";
                }
                catch (DeviceNotCalibratedException)
                {
                    _logEntries.Add(new JaltaVan.Valviza.Devices.Logging.LogVerboseEntry("MEASUREMENT", "MEASURMENT FAILED", ""));
                    
                    DumpLog();
                    
                    if (_lastMeasurementProperties == null)
                        _lastMeasurementProperties = new System.Collections.Generic.Dictionary<string, string>();
                    // A not-calibrated failure is recorded under the same key that a successful
                    // run fills with "White calibration".
                    _lastMeasurementProperties["Calibration Setting"] = "Error(not calibrated)";
                    
                    return Interop.Spectros.Interfacing.MeasureResult.MeasurementFailed;
                }
                catch (DeviceNotConnectedException)
                {
                    // A lost connection returns without logging, and the properties stay null.
                    return Interop.Spectros.Interfacing.MeasureResult.SpectroDeviceCommunicationFailed;
                }

                _logEntries.Add(new Logging.LogVerboseEntry("MEASUREMENT", "MEASUREMENT SUCCEEDED", ""));
                DumpLog();
                return Interop.Spectros.Interfacing.MeasureResult.MeasurementSucceeded;
            }
            return Interop.Spectros.Interfacing.MeasureResult.UnknownStageRequested;
            
        }


        public Interop.Spectros.ISpectroMeasurementData Measurement(string measurementName)
        {
            // Each call builds a new object from the arrays of the last MeasureNext; the name
            // argument is not used.
            var measurement = new MeasurementData(_sampleDataInc, _sampleDataEx);
            if (!measurement.Valid)
            {
                _logEntries.Add(new Logging.LogErrorEntry("MEASUREMENT", "REFLECTIONS", "invalid: " + ""));
                DumpLog();
            }
            return measurement;
        }

        public Interop.Spectros.ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is ignored, so every index returns the same latest measurement.
            return Measurement("");
        }

        public string[] MeasurementIdentifications()
        {
            // No identifications are kept; only the latest sample is held.
            return new string[0];
        }

        public Interop.Spectros.Interfacing.ResetResult Reset(global::JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing.ResetStage stage)
        {
            // Reset is not supported, and every stage gets UnknownStageRequested.
            return Interop.Spectros.Interfacing.ResetResult.UnknownStageRequested;
        }
        #endregion

        private void LoadMessages()
        {
            // GetType gives the runtime type, so resources are looked up in the assembly that
            // defines the actual driver class.
            var assembly = System.Reflection.Assembly.GetAssembly(GetType());
            _messageManager = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_XRiteCI64UV_Driver.Messages", assembly);
        }

        #endregion
    }
}
