using System;
using System.Collections.Generic;
using Valviza.Interop;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interfacing;

namespace JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing
{
    /// <summary>Interface to the spectrophotometer driver.</summary>
    public interface ISpectroDriver : IDisposable
        {
            /// <summary>Gets/Sets the name of the device.</summary>
            string Name { get; set;}

            /// <summary>Get the DLL filename (operation system independent filename).</summary>
            string DriverAssembly { get; }
    	
            /// <summary>Gets the parameters of the device.</summary>
            JaltaVan.Valviza.Devices.Interop.Interfacing.ISpectroParameters Parameters { get; set;}

            /// <summary>Abort the last action on the device as fast as possible.</summary>
            void Abort();

            /// <summary>Initialize the device to operate, normally after calling Abort().</summary>
            /// <param name="logger">The logging interface to use when logging data to file.</param>
            /// <param name="calulator">The calculator interface to use for interpolation and other calculations.</param>
            /// <param name="injectedDevice">
            /// Optional. A connection device to use for communication with the device. If this parameter is not specified the
            /// driver will try to acquire a connection device on its own. If the parameter IS specified the driver will interface
            /// with that connection device instead. This is mostly used for demo mode driving.
            /// </param>
            /// <returns>A result indicating if the operation succeeded and if not a status report.</returns>
            InitResult Init(IDeviceLogger logger, ISimpleCalculator calulator, IConnectionDevice injectedDevice);


            /// <summary>Initialize the device to operate, normally after calling Abort().</summary>
            /// <param name="logger">The logging interface to use when logging data to file.</param>
            /// <param name="calulator">The calculator interface to use for interpolation and other calculations.</param>
            /// <returns>A result indicating if the operation succeeded and if not a status report.</returns>
            InitResult Init(IDeviceLogger logger, ISimpleCalculator calulator);

            /// <summary>
            /// Disconnect from the device for safe disposal.
            /// </summary>
            void Disconnect();

            /// <summary>Clear measurement memory.</summary>
            /// <param name="stage">The stage of the perform operation to execute.</param>
            /// <returns>A result that indicates if the operation succeeded and if not a status report.</returns>
            DBClearResult DBClear(DBClearStage stage);

            /// <summary>Reset the device, use this if you wish to reset certain errors that can not occur due to normal warming-up.</summary>
            /// <param name="stage">The stage of the perform operation to execute.</param>
            /// <returns>A result that indicates if the operation succeeded and if not a status report.</returns>
            ResetResult Reset(ResetStage stage);

            /// <summary>Checks if the device requires calibration.</summary>
            /// <returns>True if requires calibration else false.</returns>
            bool RequiresCalibration();

            /// <summary>Calibration of Device.</summary>
            /// <param name="stage">The stage of the perform operation to execute.</param>
            /// <returns>A result that indicates if the operation succeeded and if not a status report.</returns>
            CalibrateResult Calibrate(CalibrationStage stage);
                
            /// <summary>Perform a measurement.</summary>
            /// <param name="stage">The stage of the perform operation to execute.</param>
            /// <returns>A result that indicates if the operation succeeded and if not a status report.</returns>
            MeasureResult Measure(MeasureStage stage);

            /// <summary>Get the measurement result belonging to the measurement index.</summary>
            /// <param name="measurementIndex">The measurement index to fetch.</param>
            /// <returns>Interface to containing the measurement result object.</returns>
            ISpectroMeasurementData Measurement(int measurementIndex);

            /// <summary>Get the measurement result belonging to the measurement name.</summary>
            /// <param name="measurementName">The measurement name to fetch.</param>
            /// <returns>Interface to containing the measurement result object.</returns>
            ISpectroMeasurementData Measurement(string measurementName);

            /// <summary>Fetch the last available measurement identifications.</summary>
            string[] MeasurementIdentifications();

            /// <summary>Returns the firmware version of the device.</summary>
            string Firmware { get; }

            /// <summary>Returns the serial number of the current device in string formatted data.</summary>
            string SerialNumber { get;  }						// aDeviceSerialNumber

            /// <summary>Get the last measurement of the device in string formatted data.</summary>
            string LastLabD65_10 { get; }							// aGetLastLabD65_10

            /// <summary>Get the current instruction identification.</summary>
            string Instruction { get;  }						// aGetInstruction

            /// <summary>Get the verbose instruction identification.</summary>
            int InstructionID { get;  }						// aGetInstructionID

            /// <summary>Get the current instruction picture (if any) associated with the current stage as file-reference (*.wmf), zero-length if no picture. This method can be called repetitively.</summary>
            string InstructionPicture { get;  }				// aGetInstructionPicture

            /// <summary>Get the verbose picture Id, 0 if last result was benign.</summary>
            int InstructionPictureID { get;  }				// aGetInstructionPictureID

            /// <summary>Get whether current instruction is display-only (i.e. device continues after the instruction was displayed). 
            /// Be aware that this property is initially set to False (as a result of Init method) and is only adjusted with each
            /// call to the Calibrate and Measurement methods. So first query this property after a command that at least updates 
            /// the timeout. </summary>
            bool InstructionShowOnly { get;  }				// aGetInstructionShowOnly

            /// <summary>Get whether instruction and instruction picture should be displayed when they are set.</summary>
            bool ShowInstruction { get; }

            /// <summary>Get the current error information.</summary>
            string LastError { get;  }						// aLastError

            /// <summary>Get the verbose error Id.</summary>
            int LastErrorID { get;  }						// aLastErrorID

            /// <summary>Get the features of the selected device.</summary>
            ISpectroFeatures Features { get;  }				// aGetDeviceCapabilities

            /// <summary>Get the device calibration status data. Key data is added to the dictionary which in turns returns it's information string.</summary>
            Dictionary<string, string> CalibrationStatusData { get;}
        }


        /// <summary>Interface representing the features desired of the Device, support of which can be checked with 'GetDeviceCapabilities'.</summary>
        public interface ISpectroFeatures
        {
            /// <summary>Check if the device supports calibration.</summary>
            bool Calibrate { get; }			// DF100_FC_HASCALIBRATION		

            /// <summary>Check the calibration neccesity using a timeout.</summary>
            bool CalibrationTimeout { get; }	// DF100_FC_HASCALIBRATIONTIMEOUT	

            /// <summary>Check if the device can clear measurement memory.</summary>
            bool ClearMeasurements { get; }	// DF100_FC_HASMEASUREMENTCLEAR		

            /// <summary>Check if the device supports CIE-Lab measurement output only, otherwise the device supports measurement output in reflections and CIE-Lab.</summary>
            bool LabOnly { get; }		// DF100_FC_LABONLY, FF				

            /// <summary>Check if the device can perform measurements.</summary>
            bool Measure { get; }			// DF100_FC_HASMEASUREMENT						

            /// <summary>Check if the device can perform a reset.</summary>
            bool Reset { get; }			// DF100_FC_HASRESET				

            /// <summary>Check if the device can store measurements within.</summary>
            bool StoreMeasurements { get; }	// DF100_FC_HASMEASUREMENTSTORE		

            /// <summary>Check if the device can automatically detect the port it is placed on.</summary>
            bool CanAutoDetectPort { get; }

            /// <summary>Check if the device supports SCE measurements.</summary>
            bool CanMeasureSCE { get; }
        }
}
