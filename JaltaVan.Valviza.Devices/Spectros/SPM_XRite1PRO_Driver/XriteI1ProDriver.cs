/*
 * Drives one i1Pro spectrophotometer through the spectro driver interface, using the XRite SDK
 * wrapper XriteI1Pro64. Initialize finds the connected devices, opens the first one, switches it
 * to reflectance spot mode and connects a fake USB link. Calibration and measurement are staged
 * calls that share the _calibrationStage and _measureStage counters with the base class. Calibrate
 * runs Stage0, then Stage1, then Stage2. MeasureStart, MeasureNext and MeasureEnd follow the same
 * pattern, and Measurement reads back the last sample. Static SDK connect and disconnect events
 * keep _devices, and possibly _currentDevice, up to date between these calls.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRite1PRO_Driver
{
    using JaltaVan.Valviza.Devices.Communications.Fakes;
    using JaltaVan.Valviza.Devices.Interop.Spectros;
    using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
    using Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using XRite_SDK;

    /// <summary>
    /// Keeps at most one open device (_currentDevice) at a time, even when several are listed in
    /// _devices.
    /// </summary>
    internal class XriteI1ProDriver : SPM_XRite_Driver, ISpectroDriver, IDisposable
    {
        #region Fields

        /// <summary>
        /// Makes a repeated Initialize return Failure. Release clears it, and so does an Initialize
        /// that finds no device.
        /// </summary>
        private bool _initAlreadyCalled;
        /// <summary>
        /// Filled by Initialize from LoadDevices and by the static connect and disconnect handlers;
        /// only its first entry becomes the current device.
        /// </summary>
        private List<XriteI1Pro64> _devices = new List<XriteI1Pro64>();
        /// <summary>
        /// Null until Initialize opens a device. Release and the disconnect handler set it back to
        /// null, and most calls then return UsageError, false or an empty result.
        /// </summary>
        private XriteI1Pro64 _currentDevice;
        
        /// <summary>
        /// Set from the device's SampleCount after a triggered measurement and reset to 0 by
        /// MeasureStart.
        /// </summary>
        private int _sampleCount;
        /// <summary>
        /// Holds 31 values copied from the first sample. It is null between MeasureStart and a
        /// successful MeasureNext.
        /// </summary>
        private float[] _sampleData;

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the calibration state for each Photometer. Where the 
        /// key is the unique serial number.
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData { get; set; }

        public Interop.Communications.IConnectionDevice Device { get; set; }

        public ISpectroFeatures Features { get; set; }

        #endregion

        #region Constructors

        public XriteI1ProDriver()
        {
            Features = new Interfacing.SpectroFeatures(false, true, true, false, false, false, true, false);

            // The events are static, so every driver instance receives every device arrival and
            // removal.
            XriteI1Pro64.OnDeviceConnected += XRiteI1Pro64_OnDeviceConnected;
            XriteI1Pro64.OnDeviceDisconnected += XRiteI1Pro64_OnDeviceDisconnected;

            // Runs in the constructor so the message resources exist before any SetInstructionText
            // call.
            LoadMessages();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public override void Dispose()
        {
            // Release also dumps and closes the log, so that happens here only when a device is
            // open.
            if (_currentDevice != null)
            {
                Release();
            }

            base.Dispose();
        }

        #endregion


        #region ISpectroDriver Members

        protected override InitResult Initialize()
        {
            // A second call returns Failure without touching the open device.
            if (_initAlreadyCalled)
            {
                return InitResult.Failure;
            }

            _initAlreadyCalled = true;

            // release existing device first
            if (_currentDevice != null)
            {
                _currentDevice.Close();
                _currentDevice.Dispose();
                _currentDevice = null;
            }

            // Always true at this point, because the block above has just nulled any existing
            // device.
            if (_currentDevice == null)
            {
                // detect our devices
                _logEntries.Add(new LogVerboseEntry("INIT", "DETECT CONNECTED I1PRO DEVICES", ""));
                _calibrationStage = 0; // indicate that we dont know about the calibration stage now
                _devices.Clear();

                foreach (var dev in XriteI1Pro64.LoadDevices())
                {
                    _devices.Add(dev);
                }

                // Picks the first listed device; with an empty list this is null and the method
                // ends with NotSupported.
                _currentDevice = _devices.FirstOrDefault();

                if (_currentDevice != null)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "OPEN I1PRO DEVICES", ""));
                    _currentDevice.Open();
                }

                DumpLog();
            }

            if (_currentDevice != null)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "INITIALZE I1PRO", ""));

                // Caches the identity in base fields while the device is known to be open.
                _serialNumber = _currentDevice.SerialNumber;
                _firmware = _currentDevice.HardwareRevision;
                // set startup mode, we support only reflection spot measurement for now
                _currentDevice.MeasurementMode = XriteI1Pro64.MeasurementModeType.eReflectanceSpot;

                // dummy connection for VALVIZA.
                _myCom = new FakeUSB();
                // Gives the caller a connected communication object even though the device is
                // reached through the SDK.
                _myCom.Connect();

                DumpLog();

                // NeedCalibration tells the caller to run Calibrate Stage0 and Stage1 before
                // measuring.
                if (_currentDevice.NeedsCalibration)
                {
                    return InitResult.NeedCalibration;
                }

                return InitResult.Success;
            }
            _logEntries.Add(new LogVerboseEntry("INIT", "INITIALZE I1PRO", "Spectro Not Found"));
            _initAlreadyCalled = false;
            DumpLog();
            return InitResult.NotSupported;
        }

        /// <summary>
        /// Called when a i1Pro64 device is connected to the system.
        /// </summary>
        /// <param name="device">device that has been connected</param>
        private void XRiteI1Pro64_OnDeviceConnected(XriteI1Pro64 device)
        {
            // add device to our lookup table
            _devices.Add(device);
        }

        /// <summary>
        /// Called when a i1Pro64 device is disconnected from the system.
        /// </summary>
        /// <param name="device">device that has been disconnected</param>
        private void XRiteI1Pro64_OnDeviceDisconnected(XriteI1Pro64 device)
        {
            // remove device from our lookup table
            _devices.Remove(device);

            // if it is our current device, we must reset it
            if (device == _currentDevice)
            {
                // Only the reference is dropped, without Close or Dispose; a later Release then
                // skips the device.
                _currentDevice = null;
            }
        }

        /// <summary>
        /// Returns Success even when nothing is open, and resets the init flag so Initialize can
        /// run again.
        /// </summary>
        public ReleaseResult Release()
        {
            if (_currentDevice != null)
            {
                _logEntries.Add(new LogVerboseEntry("RELEASE", "RELEASE", "Disconnect from connectiondevice"));
                _currentDevice.Close();
                _currentDevice.Dispose();
                _currentDevice = null;
            }
            _initAlreadyCalled = false;
            DumpLog();
            CloseLog();
            return ReleaseResult.Success;
        }

        public CalibrateResult Calibrate(CalibrationStage stage)
        {
            // Stage2 is handled before the null check, so the sequence can finish even after the
            // device is gone.
            if (stage == CalibrationStage.Stage2)
            {
                return CalibrateEnd();
            }

            if (_currentDevice == null)
            {
                return CalibrateResult.UsageError;
            }

            ClearState();

            if (stage == CalibrationStage.Stage0)
            {
                // Stage0 only prepares the user instructions; the actual calibration happens in
                // Stage1.
                return CalibrateFirst();
            }

            if (stage == CalibrationStage.Stage1)
            {
                return CalibrateNext();
            }

            return CalibrateResult.NotApplicable;
        }

        /// <summary>
        /// Perform first stage of calibration, ready user for taking a measurement on white tile.
        /// </summary>
        /// <returns>Wait for user to place device on a white tile and start calibration again</returns>
        private CalibrateResult CalibrateFirst()
        {
            // Marks that Stage0 ran, so the next Stage1 call may perform the calibration.
            _calibrationStage = 1;

            SetInstructionText("InstrCal");
            // Calibration uses base ID + 1, measurement uses base ID + 2.
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = "I1PROcalibrate.bmp";
            _lastInstructionShowOnly = false;

            return CalibrateResult.NotYetFinished;
        }

        /// <summary>
        /// Perform second stage of calibration, take the measurement.
        /// </summary>
        /// <returns>The result of the white calibration</returns>
        private CalibrateResult CalibrateNext()
        {
            // A Stage1 call without a Stage0 just before it returns NotApplicable.
            if (_calibrationStage == 1)
            {
                // Reset before the SDK call, so after a failure the caller must start again from
                // Stage0.
                _calibrationStage = 0;

                // i1 has no other stages and even into next state lets have it done in one
                _logEntries.Add(new LogVerboseEntry("CALIBRATE", "START CALIBRATION OF I1PRO", ""));

                try
                {
                    // Calibrate "white calibration" for reflection spot mode
                    _currentDevice.Calibrate(XriteI1Pro64.MeasurementModeType.eReflectanceSpot);
                }
                catch (XriteI1Exception ex)
                {
                    LogException("CALIBRATE", "CALIBRATE", "CALIBRATE failed", ex);
                    DumpLog();

                    // The SDK result enum's integer value, as text, is used as the message key.
                    SetInstructionText(((int)ex.Result).ToString());
                    return CalibrateResult.Failure;
                }

                _logEntries.Add(new LogInfoEntry("CALIBRATE", "CALIBRATION SUCCEEDED", ""));
                DumpLog();

                return CalibrateResult.Success;
            }

            return CalibrateResult.NotApplicable;
        }

        /// <summary>
        /// Perform final stage of calibration. Does nothing.
        /// </summary>
        /// <returns>With CalibrateResult.Finished</returns>
        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;

            return CalibrateResult.Finished;
        }

        /// <summary>
        /// Returns true whether the photometer is calibrated.
        /// </summary>
        /// <returns></returns>
        protected override bool GetCalibrationsState()
        {
            if (_currentDevice == null)
            {
                return false;
            }

            // SDK's meaning is contract: TRUE if calibration is NEEDED (opposite of ours!)
            return !_currentDevice.NeedsCalibration;
        }

        public void Abort()
        {
            // After an abort, CalibrateNext returns NotApplicable and MeasureNext returns
            // InvalidOrder until the stages are started again.
            _calibrationStage = 0;
            _measureStage = 0;
        }

        public DBClearResult DBClear(DBClearStage stage)
        {
            // Clearing the device database is not supported by this driver.
            return DBClearResult.NotImplemented;
        }

        protected override MeasureResult MeasureEnd()
        {
            // Closes the measurement sequence; the stored sample stays available to Measurement.
            _measureStage = 0;

            return MeasureResult.Finished;
        }

        protected override MeasureResult MeasureStart()
        {
            _measureStage = 1;

            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = _basePictureID + 2;
            _lastInstructionPicture = "I1PROmeasure.bmp";
            _lastInstructionShowOnly = true;

            // Drops the previous sample, so Measurement called before a successful MeasureNext
            // gets no data.
            _sampleData = null;
            _sampleCount = 0;

            return MeasureResult.NotYetFinished;
        }

        protected override MeasureResult MeasureNext()
        {
            // Cleared first so a failed measurement leaves no old properties behind.
            _lastMeasurementProperties = null;

            if (_measureStage == 1)
            {
                // Advanced before the trigger, so a second MeasureNext returns InvalidOrder even
                // after a failed attempt.
                _measureStage = 2;

                try
                {
                    _logEntries.Add(new LogVerboseEntry("MEASUREMENT", "START MEASUREMENT", ""));

                    _currentDevice.TriggerMeasurement(XriteI1Pro64.MeasurementModeType.eReflectanceSpot);

                    _sampleCount = _currentDevice.SampleCount;
                    // Only sample 0 is read, whatever SampleCount reports.
                    float[] sampleData = _currentDevice.GetSample(0);
                    _sampleData = new float[31];

                    // Copies source indices 2 to 32, so _sampleData[0] = sampleData[2] and
                    // _sampleData[30] = sampleData[32]; the SDK array must hold at least 33
                    // values.
                    for (int i = 0; i < 31; i++)
                    {
                        _sampleData[i] = sampleData[2 + i];
                    }

                    
                    _lastMeasurementProperties = new Dictionary<string, string>();
                    
                    _lastMeasurementProperties["Calibration Setting"] = "White calibration";
                    // An exception from reading the geometry key lands in the catch block after
                    // the dictionary was created here.
                    _lastMeasurementProperties["Instrument Geometry"] = _currentDevice.MeasurementGeometryKey;

                }
                catch (XriteI1Exception ex)
                {
                    LogException("MEASUREMENT", "MEASUREMENT", "MEASUREMENT failed", ex);
                    DumpLog();

                    // An uncalibrated device is reported as CalibrationError instead of Failure,
                    // so the caller can calibrate and retry.
                    if (ex.Result == XriteI1Pro64.Result.eDeviceNotCalibrated)
                    {
                        if (_lastMeasurementProperties == null)
                        {
                            _lastMeasurementProperties = new Dictionary<string, string>();
                        }

                        _lastMeasurementProperties["Calibration Setting"] = "Error(not calibrated)";
                        return MeasureResult.CalibrationError;
                    }

                    SetInstructionText(((int)ex.Result).ToString());
                    DumpLog();

                    return MeasureResult.Failure;
                }

                _logEntries.Add(new LogVerboseEntry("MEASUREMENT", "MEASUREMENT SUCCEEDED", ""));
                DumpLog();

                return MeasureResult.Success;
            }
            return MeasureResult.InvalidOrder;
        }

        public ISpectroMeasurementData Measurement(string measurementName)
        {
            // Builds the result from the last sample and properties, with an empty second array;
            // MeasurementData decides validity.
            MeasurementData rc = new MeasurementData(_sampleData, new float[0], _lastMeasurementProperties);
            if (!rc.Valid)
            {
                _logEntries.Add(new LogErrorEntry("MEASUREMENT", "REFLECTIONS", "invalid: "));
                DumpLog();
            }
            return rc;
        }
        
        public ISpectroMeasurementData Measurement(int measurementIndex)
        {
            // The index is ignored; there is only one stored measurement.
            return Measurement("");
        }

        public string[] MeasurementIdentifications()
        {
            // No named measurements are exposed, although Measurement(string) accepts any name.
            return new string[] { };
        }

        public ResetResult Reset(ResetStage stage)
        {
            // Resetting the device is not supported by this driver.
            return ResetResult.NotSupported;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Load driver messages from .resx file local to this assembly.
        /// </summary>
        private void LoadMessages()
        {
            var assembly = GetType().Assembly;
            // The base name is resolved inside this driver's own assembly, not the caller's.
            _messageManager = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_XRite1PRO_Driver.Messages", assembly);
        }

        #endregion
    }
}
