using JaltaVan.Valviza.Devices;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop;
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XriteICI64UVDriver
{
    //Implementation of the ISpectroMeasurementData interface for X-rite Ci64UV spectrophotometer
    class MeasurementData : ISpectroMeasurementData
    {
        /// <summary>
        /// Sized for 31 points, which is 400 to 700 nm in 10 nm steps ((700 - 400) / 10 + 1 = 31).
        /// The constructor copies as many values as it is given, so callers must pass at most 31. A
        /// longer array throws IndexOutOfRangeException, and a shorter one leaves the remaining
        /// entries at 0.
        /// </summary>
        double[] _reflectionsSCI = new double[31];  //SCI reflectances
        double _gloss;                      //Gloss value from the device
        private double[] _labD6510 = new double[3]; //LabD65/10 values from the device

        bool _valid = false;                        //Flag to indicate if return was valid
        bool _hasreflectionsSCE = false;            //Do we have SCE reflectances?

        double[] _reflectionsSCE = new double[31];  //SCE reflectances

        Dictionary<string, string> _measurementproperties = null;       //Information on how measured n.b. Not fully utilised

        /// <summary>
        /// Construct the MeasurementData object
        /// </summary>
        /// <param name="reflectionsSCI"></param>
        /// <param name="reflectionsSCE"></param>
        internal MeasurementData(float[] reflectionsSCI, float[] reflectionsSCE )
        {
            // MeasurementProperties is therefore always null for this class, and consumers must
            // handle null.
            _measurementproperties = null;      //Measurement was not in SciGraph, so do not have the properties.

            if (reflectionsSCI != null)         //Did we get some SCI (specular included) reflectances back?
            {
                for (int i = 0; i < reflectionsSCI.Length; i++)         //Copy the reflectances out converting from percentage to decimal
                    _reflectionsSCI[i] = 0.01 * (double)reflectionsSCI[i];
                // Validity depends only on SCI data being present. SCE data alone never makes a
                // measurement valid.
                _valid = true;          //We are valid
            }
            else
                _valid = false;         //We are not valid
            
            //Check if we have SCE reflectances
            _hasreflectionsSCE = false;
            // When SCE is null, _reflectionsSCE stays all zeros and HasReflectionsSCE is false.
            // Check the flag before using ReflectionsSCE.
            if (reflectionsSCE != null)     //Did we get some SCE (specular excluded) reflectances back
            {
                for (int i = 0; i < reflectionsSCE.Length; i++)         //Copy reflectances out converting from percentage to decimal
                    _reflectionsSCE[i] = 0.01 * (double)reflectionsSCE[i];
                _hasreflectionsSCE = true;      //We have SCE reflectances
            }
        }
        
        #region ISpectroMeasurementData Members

        public string Name
        {
            // Every instance reports the same name.
            get { return "01"; } //The measurement name, only used by ValvizaMeasurement for logging.
        }

        /// <summary>
        /// Returns the reflectances in decimal format, by default will be specular included
        /// </summary>
        public double[] Reflections
        {
            // The internal array itself is returned, so a caller that changes its elements changes
            // this measurement.
            get { return _reflectionsSCI; }
        }

        /// <summary>
        /// The gloss value that was measured
        /// </summary>
        public double Gloss
        {
            get { return _gloss; }
        }

        /// <summary>
        /// The wavelength interval between successive readings in nm
        /// </summary>
        public int WavelengthInterval
        {
            // Start, end and interval must agree with the 31-element arrays: (700 - 400) / 10 + 1
            // = 31.
            get { return 10; }
        }

        /// <summary>
        /// The starting wavelength, usually 400nm
        /// </summary>
        public int StartWavelength
        {
            get { return 400; }
        }

        /// <summary>
        /// The ending wavelength usually 700nm
        /// </summary>
        public int EndWavelength
        {
            get { return 700; }
        }

        /// <summary>
        /// True if this is a valid measurement, false if not.
        /// </summary>
        public bool Valid
        {
            get { return _valid; }
        }

        /// <summary>
        /// The LabD65/10 data for the spectrophotometer, n.b. Not the one computed by ValvizaMeasurement
        /// </summary>
        public double[] LabD6510
        {
            get { return _labD6510; }
        }

        /// <summary>
        /// If we have SCE reflectances
        /// </summary>
        public bool HasReflectionsSCE
        {
            get { return _hasreflectionsSCE; }
        }

        /// <summary>
        /// Reflectances with specular excluded
        /// </summary>
        public double[] ReflectionsSCE
        {
            get { return _reflectionsSCE; }
        }

        /// <summary>
        /// The properties of the measurement caused by different settings like black point.
        /// </summary>
        public Dictionary<string, string> MeasurementProperties
        {
            get { return _measurementproperties; }
        }

        /// <summary>
        /// If the device only returns Lab.
        /// n.b. Set to False as device returns reflectances
        /// </summary>
        public bool LabOnly
        {
            get { return false; }
        }

        public MeasurementDeviceGeometry SpectroGeometry
        {
            // This is always reported as d/8 geometry, whatever settings the device has.
            get { return MeasurementDeviceGeometry.D8; }
        }
        #endregion
    }

    /// <summary>
    /// Exception class for used when the device is not calibrated
    /// </summary>
    public class DeviceNotCalibratedException : Exception
    {
        /// <summary>
        /// Thrown by Measure and GetSample when the calibration status is not 0.
        /// </summary>
        public DeviceNotCalibratedException() { }
    }
    /// <summary>
    /// Exception class for use when the device has not yet been connected
    /// </summary>
    public class DeviceNotConnectedException : Exception
    {
        /// <summary>
        /// Thrown by every member that checks IsConnected first, once the SDK is loaded but no
        /// device is connected.
        /// </summary>
        public DeviceNotConnectedException() { }
    }

    /// <summary>
    /// Wrapper over the Ci64UV SDK DLL. Call Open first so the SDK is loaded; then calibrate while
    /// NeedsCalibration is true, Measure, read results with GetSample, and Close. Everything except
    /// Open, SetupSDK and HardwareRevision needs the DLL to be loaded already.
    /// </summary>
    public class XriteCI64UV
    {
        public delegate void DeviceEventCallback(IntPtr device, uint eventId, IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_AbortCalibration();

        /// <summary>
        /// This one is declared StdCall with an ANSI string, unlike the Cdecl delegates around it.
        /// The convention must match how the DLL exports CalibrateStep, or the stack is unbalanced
        /// on return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate bool del_CalibrateStep(string calstep);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_ClearSamples();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_Connect();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_Disconnect();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetAvailableSettings();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetCalMode();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetCalProgress();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetCalStatus();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetCalSteps();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetCalibrationStandard(int index);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetLastErrorString();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetLastErrorcode();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetOption(string settings);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetSampleCount();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float del_GetSampleData(int angle, int wl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetSerialNum();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetSettingsOptions(string settings);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float del_GetSpectralData(int angle, int wl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetSpectralSetCount();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr del_GetSpectralSetName(int set);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetWavelengthCount();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_GetWavelengthValue(int index);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_IsConnected();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_IsDataReady();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int del_Measure(int index);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_SetCurrentSample(int sample);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool del_SetOption(string settings, string option);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr LoadLibrary(string name);

        /// <summary>
        /// GetProcAddress only accepts ANSI export names, so CharSet must stay Ansi.
        /// </summary>
        [DllImport("kernel32.dll",
            CharSet = CharSet.Ansi,
            SetLastError = true)]
        static extern IntPtr GetProcAddress(IntPtr hModule, string name);

        /// <summary>
        /// Static, so every instance talks to the same loaded SDK. They are null until LoadSdk has
        /// run.
        /// </summary>
        static del_Connect _ci64_Connect = null;
        static del_Disconnect _ci64Disconnect = null;
        static del_IsConnected _ci64IsConnected = null;
        static del_GetSpectralSetCount _ci64GetSpectralSetCount = null;
        static del_GetSpectralSetName _ci64GetSpectralSetName = null;
        static del_GetWavelengthCount _ci64GetWavelengthCount = null;
        static del_GetWavelengthValue _ci64GetWavelengthValue = null;
        static del_GetCalibrationStandard _ci64GetCalibrationStandard = null;
        static del_Measure _ci64Measure = null;
        static del_GetSpectralData _ci64GetSpectralData = null;
        static del_IsDataReady _ci64IsDataReady = null;
        static del_GetSerialNum _ci64GetSerialNum = null;
        static del_GetCalStatus _ci64GetCalStatus = null;
        static del_GetCalSteps _ci64GetCalSteps = null;
        static del_GetCalMode _ci64GetCalMode = null;
        static del_CalibrateStep _ci64CalibrateStep = null;
        static del_GetCalProgress _ci64GetCalProgress = null;
        static del_AbortCalibration _ci64AbortCalibration = null;
        static del_ClearSamples _ci64ClearSamples = null;
        static del_GetSampleCount _ci64GetSampleCount = null;
        static del_SetCurrentSample _ci64SetCurrentSample = null;
        static del_GetSampleData _ci64GetSampleData = null;
        static del_GetAvailableSettings _ci64GetAvailableSettings = null;
        static del_GetSettingsOptions _ci64GetSettingsOptions = null;
        static del_GetOption _ci64GetOption = null;
        static del_SetOption _ci64SetOption = null;
        static del_GetLastErrorcode _ci64GetLastErrorcode = null;
        static del_GetLastErrorString _ci64GetLastErrorString = null;
        static IntPtr _dllHandle = IntPtr.Zero;


        private static bool _sdkInitialized = false;

        private static void LoadSdk(string dllPath)
        {
            // The DLL is loaded and bound only once per process. All delegates and the handle are
            // static, so they are shared by every XriteCI64UV instance.
            if (_dllHandle == System.IntPtr.Zero) 
            {
                _dllHandle = LoadLibrary(dllPath);

                if (_dllHandle == System.IntPtr.Zero) {
                    // Any LoadLibrary failure is reported as not found. Because SetLastError is
                    // true, Marshal.GetLastWin32Error still holds the actual cause.
                    throw new System.IO.FileNotFoundException(dllPath + " not found", dllPath);
                }

                // Every export must exist. A zero address from GetProcAddress makes
                // GetDelegateForFunctionPointer throw, which stops the remaining lookups.
                _ci64_Connect
                    = (del_Connect)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "Connect")
                    , typeof(del_Connect));

                _ci64Disconnect
                    = (del_Disconnect)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "Disconnect")
                    , typeof(del_Disconnect));

                _ci64IsConnected
                    = (del_IsConnected)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "IsConnected")
                    , typeof(del_IsConnected));

                _ci64GetSpectralSetCount
                    = (del_GetSpectralSetCount)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSpectralSetCount")
                    , typeof(del_GetSpectralSetCount));

                _ci64GetWavelengthCount
                    = (del_GetWavelengthCount)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetWavelengthCount")
                    , typeof(del_GetWavelengthCount));

                _ci64GetWavelengthValue
                    = (del_GetWavelengthValue)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetWavelengthValue")
                    , typeof(del_GetWavelengthValue));

                _ci64GetCalibrationStandard
                    = (del_GetCalibrationStandard)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetCalibrationStandard")
                    , typeof(del_GetCalibrationStandard));

                _ci64GetSpectralSetName
                    = (del_GetSpectralSetName)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSpectralSetName")
                    , typeof(del_GetSpectralSetName));

                _ci64Measure
                    = (del_Measure)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "Measure")
                    , typeof(del_Measure));

                _ci64GetSpectralData
                    = (del_GetSpectralData)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSpectralData")
                    , typeof(del_GetSpectralData));

                _ci64IsDataReady
                    = (del_IsDataReady)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "IsDataReady")
                    , typeof(del_IsDataReady));

                _ci64GetSerialNum
                    = (del_GetSerialNum)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSerialNum")
                    , typeof(del_GetSerialNum));

                _ci64GetCalStatus
                    = (del_GetCalStatus)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetCalStatus")
                    , typeof(del_GetCalStatus));

                _ci64GetCalSteps
                    = (del_GetCalSteps)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetCalSteps")
                    , typeof(del_GetCalSteps));

                _ci64GetCalMode
                    = (del_GetCalMode)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetCalMode")
                    , typeof(del_GetCalMode));

                _ci64CalibrateStep
                    = (del_CalibrateStep)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "CalibrateStep")
                    , typeof(del_CalibrateStep));

                _ci64GetCalProgress
                    = (del_GetCalProgress)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetCalProgress")
                    , typeof(del_GetCalProgress));

                _ci64AbortCalibration
                    = (del_AbortCalibration)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "AbortCalibration")
                    , typeof(del_AbortCalibration));

                _ci64ClearSamples
                    = (del_ClearSamples)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "ClearSamples")
                    , typeof(del_ClearSamples));

                _ci64GetSampleCount
                    = (del_GetSampleCount)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSampleCount")
                    , typeof(del_GetSampleCount));

                _ci64SetCurrentSample
                    = (del_SetCurrentSample)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "SetCurrentSample")
                    , typeof(del_SetCurrentSample));

                _ci64GetSampleData
                    = (del_GetSampleData)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSampleData")
                    , typeof(del_GetSampleData));

                _ci64GetAvailableSettings
                    = (del_GetAvailableSettings)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetAvailableSettings")
                    , typeof(del_GetAvailableSettings));

                // The export name is singular "GetSettingOptions". GetProcAddress matches names
                // exactly, so it must not be renamed to match the field.
                _ci64GetSettingsOptions
                    = (del_GetSettingsOptions)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetSettingOptions")
                    , typeof(del_GetSettingsOptions));

                _ci64GetOption
                    = (del_GetOption)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetOption")
                    , typeof(del_GetOption));

                _ci64SetOption
                    = (del_SetOption)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "SetOption")
                    , typeof(del_SetOption));
                
                // The export is spelled "GetLastErrorCode" with a capital C, unlike the delegate
                // name, and it must be looked up with that exact case.
                _ci64GetLastErrorcode
                    = (del_GetLastErrorcode)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetLastErrorCode")
                    , typeof(del_GetLastErrorcode));

                _ci64GetLastErrorString
                    = (del_GetLastErrorString)Marshal.GetDelegateForFunctionPointer(
                    GetProcAddress(_dllHandle, "GetLastErrorString")
                    , typeof(del_GetLastErrorString));

            }
        }

        /// <summary>
        /// Loads the Ci64UV.dll, called by Open
        /// </summary>
        public static void SetupSDK()
        {
            if ( !_sdkInitialized ) {
                // A process can only load a DLL of its own bitness, so the x64 build is chosen for
                // 64-bit processes.
                if (Environment.Is64BitProcess )
                    LoadSdk("Ci64UV_x64.dll");
                else
                   LoadSdk("Ci64UV.dll");

                // This is set only after LoadSdk returns. If loading throws, the flag stays false
                // and a later call tries again.
                _sdkInitialized = true;
            }
        }

        /// <summary>
        /// Calibrates the device
        /// n.b. May need problems here also devices seem to have trouble taking calibrations in succession
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        /// </summary>
        /// <returns>True if calibration succeeded False otherwise</returns>
        public bool Calibrate()
        {
            if (!IsConnected)               //If we are not connected
                throw new DeviceNotConnectedException();        //Throw exception

            // The whole string returned by GetCalSteps is passed back unsplit as the step to run.
            string scratch = ConvertToString(_ci64GetCalSteps());
           
            return _ci64CalibrateStep(scratch);
        }

        /// <summary>
        /// Measures using the device
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        ///             DeviceNotCalibratedException If the device needs to be calibrated
        /// </summary>
        /// <returns>True on success False otherwise</returns>
        public bool Measure()
        {
            if (!IsConnected)               //If we are not connected
                throw new DeviceNotConnectedException();        //Throw exception
            // NeedsCalibration repeats the connection check, which costs one more native call.
            if (this.NeedsCalibration)      //If we need to be calibrated
                throw new DeviceNotCalibratedException();       //Throw exception

            // The SDK returns an int; only 1 counts as success, and any other value gives false.
            return _ci64Measure(0) == 1;    //Measure and check
        }

        /// <summary>
        /// Gets the previous measurement data from the device, note this does
        /// not preform a measurement it simply retrieves the data from the last
        /// measurement preformed
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        ///             DeviceNotCalibratedException If the device needs to be calibrated
        /// </summary>
        /// <param name="sampleInc">The spectral sample including the specular component</param>
        /// <param name="sampleEx">The spectral sample excluding the specular component</param>
        public void GetSample(out float[] sampleInc, out float[] sampleEx)
        {
            if (!IsConnected)               //If we are not connected
                throw new DeviceNotConnectedException();        //Throw exception
            if (this.NeedsCalibration)      //If we need to be calibrated
                throw new DeviceNotCalibratedException();       //Throw exception

            // The arrays are sized from the device's wavelength count, not fixed at 31, and
            // MeasurementData relies on this count staying at or below 31.
            int numsamples = _ci64GetWavelengthCount(); //The number of samples to expect
            sampleInc = new float[numsamples];  //Prepare the sample arrays
            sampleEx = new float[numsamples];

            int numsets = _ci64GetSpectralSetCount();   //Works out how many
            for (int i = 0; i < numsets; i++)           //Loop through each reflectance set
            {
                // Only a set named exactly "SPIN" (ordinal, case-sensitive) fills sampleInc; every
                // other set is written into sampleEx, so with several such sets the last one wins.
                // If the device reports no "SPIN" set, sampleInc is still returned as a
                // zero-filled array, not null, so a MeasurementData built from it is marked valid.
                if (ConvertToString(_ci64GetSpectralSetName(i)) == "SPIN")
                    for (int j = 0; j < numsamples; j++)
                        sampleInc[j] = _ci64GetSpectralData(i, j);
                else
                    for (int j = 0; j < numsamples; j++)
                        sampleEx[j] = _ci64GetSpectralData(i, j);
            }
        }

        /// <summary>
        /// Opens the device
        /// </summary>
        /// <returns>True on success False otherwise</returns>
        public bool Open()
        {
            // The SDK must be loaded before any delegate is used, because _ci64_Connect is null
            // until then.
            XriteCI64UV.SetupSDK();
            return _ci64_Connect();
        }

        /// <summary>
        /// Closes the device
        /// </summary>
        public void Close()
        {
            // Calling this before Open on a process that never loaded the SDK throws
            // NullReferenceException.
            if (_ci64IsConnected())
            {
                _ci64Disconnect();
            }
        }

        /// <summary>
        /// Gets the number of samples taken
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        /// </summary>
        public int SampleCount
        {
            get 
            {
                if (!IsConnected)               //If we are not connected
                    throw new DeviceNotConnectedException();        //Throw exception
                // This returns the wavelength count, the same value GetSample uses to size its
                // arrays.
                return _ci64GetWavelengthCount();
            }
        }

        /// <summary>
        /// Check if the device needs to be recalibrated
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        /// </summary>
        public bool NeedsCalibration
        {
            get 
            {
                if (!IsConnected)               //If we are not connected
                    throw new DeviceNotConnectedException();        //Throw exception
                // Any status other than 0 means the device needs calibration.
                return _ci64GetCalStatus() != CALIBRATED;       //Returns true it the calibration status is not CALIBRATED
            }
        }


        /// <summary>
        /// Gets the serial number of the device
        /// Exceptions: DeviceNotConnectedException If the device has not been connected
        /// </summary>
        public string SerialNumber
        {
            get 
            {
                if (!IsConnected)               //If we are not connected
                    throw new DeviceNotConnectedException();        //Throw exception
                
                return ConvertToString(_ci64GetSerialNum());    //Convert from "pointer" to a string
            }
        }

        public string HardwareRevision
        {
            get 
            {
                return "";
            }
        }

        /// <summary>
        /// Checks if the device is connected
        /// </summary>
        public bool IsConnected
        {
            // Calls straight into the SDK delegate, which stays null until Open or SetupSDK has
            // loaded the DLL. Before that, this throws NullReferenceException rather than
            // DeviceNotConnectedException.
            get { return _ci64IsConnected(); }
        }

        /// <summary> 
        /// Convert from IntPtr to string
        /// </summary>
        /// <param name="ptr">A "pointer" to a null terminated string</param>
        /// <returns></returns>
        private string ConvertToString(IntPtr ptr)
        {
            // Marshal.PtrToStringAnsi returns null for IntPtr.Zero, so callers of SerialNumber and
            // GetSpectralSetName comparisons can see null.
            return Marshal.PtrToStringAnsi(ptr);
        }
        const int CALIBRATED = 0;
    }
}
