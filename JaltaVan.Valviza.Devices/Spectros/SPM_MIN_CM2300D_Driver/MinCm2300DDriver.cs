/*
 * Drives a serial-port spectrophotometer through a text command protocol. Every exchange goes
 * through ExecuteCommand. It writes the command plus a carriage return, sleeps for a wait time,
 * reads until a carriage return arrives, and splits the reply into a four-character status code in
 * _lastSpectroError and the remaining payload in _lastSpectroResponse, which the caller parses
 * right away. Initialize must run before the other operations because it loads the message
 * resources and picture names, then connects and identifies the instrument through DoInit and
 * ConnectComport. Calibrate, MeasureStart/MeasureNext and Reset are stage machines held in
 * _calibrationStage, _measureStage and _resetStage. Each call advances one stage, sets the
 * instruction text and picture, and sends the device command only at a later stage. Stored
 * measurements are listed and read back by memory number through names of the form "#n".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.Logging;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Spectros;

using ValvizaInterop = Valviza.Interop;
using MeasurementData = JaltaVan.Valviza.Devices.Spectros.SPM_XRiteRM61_Driver.MeasurementData;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_MIN_CM2300D_Driver
{
	/// <summary>
	/// MinoltheCM2300d spectro driver
	/// </summary>
	internal class MinCm2300DDriver : SPM_Minolta_Driver, ISpectroDriver, IDisposable
	{
		#region private consts for this driver

		/// <summary>
		/// Every reply's first four characters are compared with this value; any other code counts
		/// as a failed command, even if the serial exchange itself succeeded.
		/// </summary>
		private const string ERROR_NO_ERROR = "OK00";
		private const string COMMAND_GETREFLECTIONS_552 = "00000001GM";
		private const string COMMAND_SETAUTOTRANSMIT_OFF = "0005CF";
		private const string COMMAND_SETAUTOTRANSMIT_ON = "0105CF";
		/// <summary>
		/// Stays null until SetPictureNames runs inside Initialize, so Reset, MeasureStart and the
		/// calibration stages that index it depend on Initialize having been called first.
		/// </summary>
		private string[] pictureNames;

		#endregion  private consts for this driver

		#region private data for this driver

		/// <summary>
		/// Index 0 goes with the measure instructions, index 1 with the white calibration
		/// instruction, and index 2 with both the black calibration and reset instructions; picture
		/// IDs _basePictureID + 1, + 2 and + 3 pair with these indices.
		/// </summary>
		private readonly string[] XR_552_pictures = new string[] 
			{ "MinCM2300Dmeasure.bmp", "MinCM2300DcalibWhite.bmp", "MinCM2300DcalibBlack.bmp" };

		#endregion private data for this driver

		#region ISpectroDriver interface implementation

        /// <summary>
        /// Always yields null; no per-calibration details are produced by this driver.
        /// </summary>
        public Dictionary<string, string> CalibrationStatusData
        {
            get
            {
                return null;
            }
        }

		/// <summary>
		/// Resets the spectrophotometer to factory defaults - used in the diagnositcs functionalities
		/// </summary>
		/// <param name="stage"></param>
		/// <returns></returns>
		public ResetResult Reset(ResetStage stage)
		{
			// A reset is refused at any stage while the instrument is not connected, and no stage
			// counter is touched in that case.
			if (!SpectroConnected())
			{
				return ResetResult.ResetCommunicationsError;
			}

			// The Initialize stage only arms the sequence and shows the reset instruction; nothing
			// is sent to the device until the following Reset stage call.
			if (stage == ResetStage.Initialize)
			{
				_abortNow = false;
				_resetStage = 1;

				SetInstructionText("InstrReset");
				// Uses the same picture slot as black calibration (offset 3, pictureNames[2]).
				_lastInstructionPictureID = _basePictureID + 3;
				_lastInstructionPicture = pictureNames[2];
				_lastInstructionShowOnly = false;

				return ResetResult.ResetInProgress;
			}
			else if (stage == ResetStage.Reset && _resetStage == 1)
			{
				// The counter moves to 2 before the reconnect, so a second Reset stage call
				// without a new Initialize stage falls through to ResetError.
				_resetStage = 2;

				// Reset connection with spectro
				_myCom.Disconnect();
				InitResult operateResult = Initialize();
				if (operateResult == InitResult.InitSuccess)
				{
					return ResetResult.ResetSuccess;
				}
				else if (operateResult == InitResult.InitWarning)
				{
					return ResetResult.ResetWarning;
				}
				else
				{
					return ResetResult.ResetCommunicationsError;
				}
			}

			// Reached for a Reset stage that was not preceded by the Initialize stage, and for any
			// other stage value.
			return ResetResult.ResetError;
		}

		/// <summary>
		/// Clears the sample database of a spectrophotometer that uses internal memory.
		/// </summary>
		/// <param name="stage">Selects the stage to use</param>
		/// <returns>The result of the operation</returns>
		public DBClearResult DBClear(DBClearStage stage)
		{
			// Only the Initialize stage does any work; every other stage value returns
			// DBClearCommunicationsError.
			if (!SpectroConnected())
				return DBClearResult.DBClearInitializeFailed;

			if (stage == DBClearStage.Initialize)
			{
				//Clears the  memory for measurements
				_abortNow = false;
				// Memory areas 1 through 6 are cleared in order. The flags and status codes
				// returned by these calls are not inspected, so success is reported once all six
				// commands have been sent.
				ExecuteCommand("MAD,1");
				ExecuteCommand("MAD,2");
				ExecuteCommand("MAD,3");
				ExecuteCommand("MAD,4");
				ExecuteCommand("MAD,5");
				ExecuteCommand("MAD,6");
				return DBClearResult.DBClearSuccess;
			}
			else
			{
				return DBClearResult.DBClearCommunicationsError;
			}
		}

		/// <summary>
		/// Retrieves the names of measurement data sets present in the spectrophotometer internal memory.
		/// </summary>
		/// <returns>Array of names of measurement data sets</returns>
		public string[] MeasurementIdentifications()
		{
			// Stays an empty array (never null) when the memory query fails, returns a non-OK
			// code, or reports no memories.
			string[] result = new string[0];

			// Keys are strings such as "#1" and "#10", so they sort as text, not as numbers. With
			// 12 memories, the order is #1, #10, #11, #12, #2, … #9.
			SortedList sortedList = new SortedList();

			// Request the memory distribution
			if (ExecuteCommand("DCR"))
			{
				if (_lastSpectroError == ERROR_NO_ERROR)
				{
					int noOfMemories = 0;
                    string[] splittedResponse = this._lastSpectroResponse.Split(new char[] { ',' });

					// A reply with fewer than two fields or a non-numeric count skips the whole
					// listing; a count of 0 leaves the loop empty.
					if (splittedResponse != null && splittedResponse.Length >= 2 && int.TryParse(splittedResponse[1], out noOfMemories))
					{
						//try to read all sample names
						for (int i = 1; i <= noOfMemories; i++)
						{
							// Each memory gets up to three attempts. An attempt counts only when
							// the exchange succeeds and the status is OK00; after three failures
							// that memory is silently left out of the list.
							int retryCount = 3;
							bool cmdReady = false;
							do
							{
								if (ExecuteCommand("SPR," + i))
								{
									if (_lastSpectroError == ERROR_NO_ERROR)
									{
										cmdReady = true;
										break;
									}
								}

								retryCount--;
							} while (retryCount > 0);

							if (cmdReady)
							{
								{
									// Make the sample name unique by adding a number prefix
									// Later on these names can be parsed and the prefix used
									string sampleName = "#" + i;
									string displayName = sampleName;

									// Get last measurement data
                                    if (this._lastSpectroResponse.StartsWith(","))
                                    {
                                        // A leading comma is removed so that field 0 is the first
                                        // real value and not an empty string.
                                        this._lastSpectroResponse = this._lastSpectroResponse.Substring(1);
                                    }
                                    splittedResponse = this._lastSpectroResponse.Split(new char[] { ',' });

									if (splittedResponse != null && splittedResponse.Length >= 6)
									{
										try
										{
											// Fields 0 to 5 are taken as day, month, year, hour,
											// minute and second. Any parse or range failure is
											// swallowed by the empty catch, and the entry keeps
											// the bare "#n" name without a date.
											DateTime sampleDate = new DateTime(Convert.ToInt32(splittedResponse[2]),
																				Convert.ToInt32(splittedResponse[1]),
																				Convert.ToInt32(splittedResponse[0]),
																				Convert.ToInt32(splittedResponse[3]),
																				Convert.ToInt32(splittedResponse[4]),
																				Convert.ToInt32(splittedResponse[5]));

											displayName = displayName + " " + sampleDate.ToString();
										}
                                        catch { }
									}

									// Add measurement name with date only to sortedList; double entries not allowed
                                    sortedList.Add(sampleName, displayName);
								}
							}
						}

						// Only the display strings are returned, in the key order of the sorted
						// list, for example "#3 <date>"; Measurement(string) later parses the
						// number back out of the text before the first space.
						if (sortedList != null && sortedList.Count > 0)
						{
							result = new string[sortedList.Count];
							for (int i = 0; i < result.Length; i++)
							{
								result[i] = sortedList[sortedList.GetKey(i)].ToString();
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns true only when the exchange completed and the status code is OK00. A bad status
		/// is logged and turned into error text, while a transport failure just returns false,
		/// because ExecuteCommand has already logged it.
		/// </summary>
		private bool ExecuteCommandWithCheck(string command)
		{
			bool result = false;

			if (ExecuteCommand(command))
			{
				if (_lastSpectroError != ERROR_NO_ERROR)
				{
					_logEntries.Add(new LogErrorEntry("SAMPLES", "DATABASE", "Command Failed:" + _lastSpectroError));
					SetErrorText(_lastSpectroError);
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Initializes the measurement process
		/// </summary>
		/// <param name="stage">Selects the stage to use</param>
		/// <returns>The result of the operation</returns>
        public CalibrateResult Calibrate(CalibrationStage stage)
		{
			// Complete is handled before the connection check, so CalibrateEnd and its logging run
			// even when the instrument is not connected.
			if (stage == CalibrationStage.Complete)
			{
				return CalibrateEnd();
			}
			else if (!SpectroConnected())
			{
				return CalibrateResult.CalibrateCommunicationsError;
			}
			else
			{
				// State is cleared on every Initialize and Black call. Only those two stages reach
				// the stage machine; any other stage value falls through to CalibrateError.
				ClearState();
                if (stage == CalibrationStage.Initialize)
				{
					_abortNow = false;
					return CalibrateFirst();
				}
                else if (stage == CalibrationStage.Black)
				{
					return CalibrateNext();
				}
			}

			return CalibrateResult.CalibrateError;
		}

		/// <summary>
		/// Gets the measurement data from a given measurement location, specific properties of the returned datasets, 
		/// such as fetchability and recalculability are defined by the properties of the respective operation.
		/// </summary>
		/// <param name="measurementName">Name or identifier of the measurement</param>
		/// <returns> The requested measurement data </returns>
		public ISpectroMeasurementData Measurement(string measurementName)
		{
			// An empty name returns the result of the last MeasureNext run. A name starting with
			// "#" reads the stored memory with that number. Anything else, or any failure, yields
			// a MeasurementData built from two nulls.
			if (string.IsNullOrEmpty(measurementName))
			{
				// Return last measurement data
				if (!string.IsNullOrEmpty(_lastMeasurementData))
				{
                    // _lastLab65_10 is split alongside the spectral fields; MeasureNext resets it
                    // to "0,0,0" before each measurement.
                    return new MeasurementData(_lastMeasurementData.Split(new char[] { ',' }), _lastLab65_10.Split(new char[] { ',' })); 
				}
			}
			else
			{
				// Return the requested measurement
				if (measurementName.StartsWith("#"))
				{
					// Parse the memory id out of the measurementname
					measurementName = measurementName.Substring(1).Split(' ')[0];

					// The text between "#" and the first space is parsed, so both "#3 <date>" and
					// "#007" give memory 3 and 7. Text that is not numeric makes Convert.ToInt32
					// throw here, and that exception reaches the caller.
					int mmId = Convert.ToInt32(measurementName);

					if (ExecuteCommand("SVR," + mmId))
					{
						if (_lastSpectroError == ERROR_NO_ERROR)
						{
							string tempMeasurementData = string.Empty;
                            if (this._lastSpectroResponse.StartsWith(","))
                            {
                                this._lastSpectroResponse = this._lastSpectroResponse.Substring(1);
                            }
                            string[] splittedResponse = this._lastSpectroResponse.Split(new char[] { ',' });
							// At least 39 fields are required. The 31 values at indices 4 through
							// 34 are copied, skipping the four leading fields; the same layout is
							// used for live measurements in MeasureNext.
							if (splittedResponse.Length >= 39)
							{
								//the first 4 entries are date and time which we do not want
								int baseOffset = 4;
								for (int i = 0; i < 31; i++)
								{
									if (!string.IsNullOrEmpty(tempMeasurementData))
									{
										tempMeasurementData += ",";
									}

									// The measurement data starts at index 4 (the first 4 are time date
									tempMeasurementData += splittedResponse[i + baseOffset];
								}

                                // Stored readings come back without a second array, unlike the
                                // last-measurement path.
                                return new MeasurementData(tempMeasurementData.Split(new char[] { ',' }), null);
							}
						}
					}
				}
			}

            // This is the common failure result for every path that did not return data.
            return new MeasurementData(null, null);
		}

		/// <summary>
		/// Gets the measurement data from a given measurement location
		/// </summary>
		/// <param name="measurementIndex">Index of the measurement</param>
		/// <returns> The requested measurement data </returns>
		public ISpectroMeasurementData Measurement(int measurementIndex)
		{
			// The index is zero-padded to three digits. For example, 7 becomes "#007", which the
			// string overload parses back to memory 7.
			return Measurement("#" + measurementIndex.ToString("000"));
		}

		/// <summary>
		/// Returns the features of the driver, this determines which functions 
		/// are enabled in the user interface.
		/// </summary>
		public ISpectroFeatures Features
		{
			get
			{
				// A new SpectroFeatures instance is created on every read, with all flags set
				// except the last.
				return new SpectroFeatures(true, true, true, true, true, true,
											true, false);
			}
		}
		#endregion ISpectroDriver interface implemenation
		#region overriden methods

		/// <summary>
		/// This runs the resource and picture setup before any connection attempt, so both are in
		/// place even when every connection attempt fails.
		/// </summary>
		protected override InitResult Initialize()
		{
			LoadMessages();
			SetPictureNames();

			_logEntries.Add(new LogVerboseEntry("INIT", "INIT", "Start initializing"));

			ClearState();

			InitResult initResult = InitResult.InitPortError;

			// With auto-detect on, each known serial port is tried in turn by rewriting
			// ConnectionDeviceId before each DoInit.
			if (_spectroParameters.AutoDetectPort)
			{
				// Try all available ports
				foreach (SerialPortDescription port in SerialPorts.Ports)
				{
					for (int i = 0; i < _spectroParameters.ConnectionTrials; i++)
					{
						// Update the device Id of the connection
						_spectroParameters.ConnectionDeviceId = port.Number.ToString();

						initResult = DoInit();

						// Inside one port, only results other than these four cause another trial.
						// A port or spectro error moves on to the next port instead of retrying
						// it.
						if (initResult == InitResult.InitSuccess ||
							initResult == InitResult.InitWarning ||
							initResult == InitResult.InitPortError
							|| initResult == InitResult.InitSpectroError)
							break;
					}

					// Scanning stops at the first port that initializes, with or without a
					// calibration warning; otherwise the last port's result is returned.
					if (initResult == InitResult.InitSuccess)
						break;
					else if (initResult == InitResult.InitWarning)
						break;
				}
			}
			else
			{
				// For a fixed port, every non-success result is retried up to ConnectionTrials
				// times. A count of 0, like an empty port list above, leaves the result at
				// InitPortError.
				for (int i = 0; i < _spectroParameters.ConnectionTrials; i++)
				{
					initResult = DoInit();

					if (initResult == InitResult.InitSuccess ||
						initResult == InitResult.InitWarning)
						break;
				}
			}

			// InitSuccess means the instrument is identified and calibrated. InitWarning means it
			// is identified but needs calibration.
			return initResult;
		}

		/// <summary>
		/// Initialize the spectrophotometer
		/// </summary>
		/// <returns>The result of the operation</returns>
        private InitResult DoInit()
		{
			// Display start message
            _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Entering SpectroDriver.Init"));

			// Get the spectrotype
			string spectroType = _spectroParameters.SpectroType;
            _logEntries.Add(new LogInfoEntry("INIT", "DOINIT", "Spectrotype=" + spectroType));

			// Any exception, including the SpectroDriverException from Connect for a non-ComPort
			// device, lands in the catch below and becomes InitSpectroError.
			try
			{
				// Connect to the spectrophotometer if necessary
				if (_myCom == null || !_myCom.Connected)
				{
                    _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Not connected yet"));
					Connect();
				}

				// Check if succesfully connected
				if (_myCom.Connected)
				{
					// These values are cleared before identification so that a failed IDR does not
					// leave values from an earlier instrument.
					_firmware = "";
					_serialNumber = "";

                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "IDR"));
					if (ExecuteCommandWithCheck("IDR"))
					{
						// The first character of the payload after the status code is dropped
						// before splitting. The first field must match the expected model code,
						// the second holds the firmware digits, and the third holds the serial
						// number.
						string[] command = _lastSpectroResponse.Substring(1).Split(new char[] { ',' });
						// Any other identity disconnects the port and returns InitSpectroError, so
						// auto-detect moves on to the next port.
						if (command.Length != 0 && command[0] != "13")
						{
							_logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Invalid spectro identity:" + _lastSpectroResponse));
							_myCom.Disconnect();
							return InitResult.InitSpectroError;
						}

						// A dot is inserted after the first character; for example, "123" becomes
						// "1.23".
						if (command.Length > 1)
							_firmware = command[1].Substring(0, 1) + "." + command[1].Substring(1);

						if (command.Length > 2)
							_serialNumber = command[2];
					}
					else
					{
						_logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "IDR command fails - cannot identify the spectro"));
						_myCom.Disconnect();
						return InitResult.InitSpectroError;
					}

                    // This costs one more STR exchange. An uncalibrated instrument still counts as
                    // initialized, but is reported as InitWarning.
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        return InitResult.InitSuccess;
                    }
                    else
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized but requires calibration"));
                        return InitResult.InitWarning;
                    }
				}
				else
				{
					// This path is reached when Connect returned without an open port, for example
					// after ConnectComport failed to wake the device and disconnected.
					SetErrorText("NotConnected");
					_myCom.Disconnect();
					return InitResult.InitPortError;
				}
			}
			catch (Exception ex)
			{
				// The message text and any inner exception's message are joined without a
				// separator into _lastError.
				SetErrorText("NotConnectedException");
				LogException("INIT", "SETTINGS", "Init failed", ex);
				_lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : "");
				_myCom.Disconnect();
				return InitResult.InitSpectroError;
			}
		}

		/// <summary>
		/// Commands run in array order and stop at the first non-OK status. ProcessInitError also
		/// disconnects the port, so a false result leaves the driver disconnected.
		/// </summary>
		private bool DoSettings(string[] initCommands)
		{
			// Execute the commands used for initializing the spectro
			for(int i = 0; i < initCommands.Length; i++)
			{
				_logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Setting:" + initCommands[i]));
				ExecuteCommand(initCommands[i]);
                if (!ProcessInitError())
                    return false;
			}

            return true;
		}

        /// <summary>
        /// Pitch 2 is played three short, three long, three short, at 50/300/50 ms.
        /// </summary>
        private void Play_IneedCalibration_Tune()
        {
            PlayTone(2, 50);
            PlayTone(2, 50);
            PlayTone(2, 50);
            PlayTone(2, 300);
            PlayTone(2, 300);
            PlayTone(2, 300);
            PlayTone(2, 50);
            PlayTone(2, 50);
            PlayTone(2, 50);
        }
        /// <summary>
        /// Pitches 1-2-3-2-1 are played at 100 ms each.
        /// </summary>
        private void Play_ReadyForUse_Tune()
        {
            PlayTone(1, 100);
            PlayTone(2, 100);
            PlayTone(3, 100);
            PlayTone(2, 100);
            PlayTone(1, 100);
        }
        /// <summary>
        /// Each tone costs two ExecuteCommand waits plus the explicit sleep. With the 50 ms default
        /// wait set by ConnectComport, PlayTone(2, 50) blocks for at least 150 ms.
        /// </summary>
        private void PlayTone(int pitch, int Duration)
        {
            string command = "0" + pitch.ToString() + "01CF";
            ExecuteCommand(command);
            string wait = Duration.ToString() + "BP";
            ExecuteCommand(wait);
            // The sleep holds the calling thread for the tone's duration on top of the command
            // waits, so tones do not overlap.
            System.Threading.Thread.Sleep(Duration);
        }

		/// <summary>
		/// This check reads only _lastSpectroError, so the command that set it must run right
		/// before the call; on failure the port is disconnected.
		/// </summary>
		private bool ProcessInitError()
		{
			if(_lastSpectroError != ERROR_NO_ERROR)
			{
				_logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
				SetErrorText(_lastSpectroError);
				_myCom.Disconnect();
				return false;
			}

			return true;
		}

        /// <summary>
        /// Start the measurement process
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            // A measurement is refused up front, with no stage change, when STR reports that
            // calibration is needed.
            if (!GetCalibrationsState())
            {
                _lastError = "Measurement not possible: Spectro requires calibration";
                return MeasureResult.MeasureInstrumentHasNeedOfCalibration;
            }

            // Prepare for next stage
            _measureStage = 1;

            // This first stage shows the measure picture (offset 1) with a user action expected
            // (_lastInstructionShowOnly false).
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = _basePictureID + 1;
            _lastInstructionPicture = pictureNames[0];
            _lastInstructionShowOnly = false;

            return MeasureResult.MeasureInProgress;
        }

        /// <summary>
        /// Continue with the next stage of the measurement process
        /// </summary>
        protected override MeasureResult MeasureNext()
        {
            // The first call only switches the same picture to show-only mode with the
            // during-measurement text. The second call sends MES, and any later call returns
            // MeasureError until MeasureStart resets the stage.
            if (_measureStage == 1)
            {
                _measureStage = 2;

                SetInstructionText("InstrDuringMeas");
                _lastInstructionPictureID = _basePictureID + 1;
                _lastInstructionPicture = pictureNames[0];
                _lastInstructionShowOnly = true;

                return MeasureResult.MeasureInProgress;
            }
            else if (_measureStage == 2)
            {
                // The stage moves to 3 before the command, so a failed measurement cannot be
                // retried by calling again; MeasureStart must be called.
                _measureStage = 3;
                bool error = true;

                _lastMeasurementData = string.Empty;
                // Both buffers are cleared before the command, so a failed measurement leaves the
                // last-measurement path in Measurement(string) returning null data.
                _lastLab65_10 = "0,0,0";

                // MES gets a 20 s wait before the reply is read, instead of the default wait time.
                if (ExecuteCommand("MES", 20000))
                {
                    if (_lastSpectroError == ERROR_NO_ERROR)
                    {
                        string tempMeasurementData = _lastSpectroResponse;
                        // The leading comma is removed from a copy, leaving _lastSpectroResponse
                        // itself unchanged.
                        if (this._lastSpectroResponse.StartsWith(","))
                        {
                            tempMeasurementData = this._lastSpectroResponse.Substring(1);
                        }
                        string[] splittedResponse = tempMeasurementData.Split(new char[] { ',' });

                        // Same layout as a stored reading: 31 values from index 4 are joined with
                        // commas, so a 40-field reply yields fields 4 through 34.
                        if (splittedResponse.Length >= 39)
                        {
                            //the first 4 entries are date and time which we do not want
                            int baseOffset = 4;

                            for (int i = 0; i < 31; i++)
                            {
                                if (!string.IsNullOrEmpty(_lastMeasurementData))
                                {
                                    _lastMeasurementData += ",";
                                }

                                // The measurement data starts at index 4 (the first 4 are time date
                                _lastMeasurementData += splittedResponse[i + baseOffset];

                            }

                            error = false;
                        }
                    }
                }

                // A transport failure, a bad status or a too-short reply all map to
                // MeasureCommunicationsError.
                if (error)
                {
                    return MeasureResult.MeasureCommunicationsError;
                }
                else
                {
                    return MeasureResult.MeasureSuccess;
                }
            }

            // Reached when the stage is neither 1 nor 2, including calls without a preceding
            // MeasureStart.
            return MeasureResult.MeasureError;
        }


        /// <summary>
        /// The calibration path depends on the device's current state. When Zero comes back true
        /// from GetCalibrationsStateExact, the black-stage instruction is shown and the stage is
        /// set to 1. Otherwise the stage jumps to 2, and the next call goes straight to the white
        /// instruction.
        /// </summary>
        private CalibrateResult CalibrateFirst()
        {
            bool White;
            bool Zero;

            // This sends one STR exchange; a failed exchange leaves both flags false, so the black
            // stage is skipped.
            GetCalibrationsStateExact(out White, out Zero);

            if (Zero == true)
            {
                _calibrationStage = 1;

                SetInstructionText("InstrCalBlack");
                _lastInstructionPictureID = _basePictureID + 3;
                _lastInstructionPicture = pictureNames[2];
                _lastInstructionShowOnly = false;
            }
            else
                _calibrationStage = 2;
 
            return CalibrateResult.CalibrateInProgress;
        }
        /// <summary>
        /// Each Black stage call from Calibrate advances one step: 1 runs UZC, 2 shows the white
        /// instruction, and 3 runs CAL and reports success. Any other value returns CalibrateError.
        /// </summary>
        private CalibrateResult CalibrateNext()
        {
            if (_calibrationStage == 1)
            {
                // The stage moves ahead before the command runs, so after a failed UZC the next
                // call shows the white instruction instead of retrying the black step.
                _calibrationStage = 2;
                bool error = false;

                // UZC gets a 20 s wait; a transport failure or a non-OK status is reported with
                // the status code as error text.
                if (ExecuteCommand("UZC", 20000))
                {
                    if (_lastSpectroError != ERROR_NO_ERROR)
                        error = true;
                }
                else
                {
                    error = true;
                }

                if (error)
                {
                    this.SetErrorText(this._lastSpectroError);
                    return CalibrateResult.CalibrateError;
                }
                else
                {
                    return CalibrateResult.CalibrateInProgress;
                }
            }
            else if (_calibrationStage == 2)
            {
                // This stage only shows the white instruction (offset 2, pictureNames[1]) and
                // sends nothing to the device.
                _calibrationStage = 3;

                SetInstructionText("InstrCalWhite");
                _lastInstructionPictureID = _basePictureID + 2;
                _lastInstructionPicture = pictureNames[1];
                _lastInstructionShowOnly = false;

                return CalibrateResult.CalibrateInProgress;
            }
            else if (_calibrationStage == 3)
            {
                _calibrationStage = 4;
                bool error = false;

                // CAL gets a 30 s wait; after it, the stage is 4, so further Black calls return
                // CalibrateError until a new Initialize call.
                if (ExecuteCommand("CAL", 30000))
                {
                    if (_lastSpectroError != ERROR_NO_ERROR)
                        error = true;
                }
                else
                {
                    error = true;
                }

                if (error)
                {
                    this.SetErrorText(this._lastSpectroError);
                    return CalibrateResult.CalibrateError;
                }
                else
                {
                    return CalibrateResult.CalibrateSuccess;
                }
            }

            // Reached for stage 0, after CalibrateEnd, and for stage 4, after a completed white
            // step.
            return CalibrateResult.CalibrateError;
        }
        /// <summary>
        /// This resets the stage to 0 and logs battery and calibration data. Both logging methods
        /// catch their own exceptions, so this always returns CalibrateComplete.
        /// </summary>
        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;


            LogBattery("CALIBRATE");
            LogCalibrationState("CALIBRATE");

            return CalibrateResult.CalibrateComplete;
        }


		#endregion

		#region private methods
		/// <summary>
		/// The return value is not used by DoInit, which checks _myCom.Connected instead.
		/// </summary>
		private bool Connect()
		{
			// A USB device is treated as a COM port. The shared parameters are rewritten, so the
			// change persists for later connections.
			if(_spectroParameters.ConnectionDeviceClass == ConnectionDeviceClasses.USBCom)
			{
				// Override indicating that the device is a normal ComPort.
				_spectroParameters.ConnectionDeviceClass = ConnectionDeviceClasses.ComPort;
			}

			// The connection device is rebuilt on each connect from the current parameters,
			// including the device ID set by the port scan in Initialize.
			this.CreateConnectionDevice();

			if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
			{
				return ConnectComport();
			}

            // Any other device class throws; DoInit catches this and returns InitSpectroError.
            throw new SpectroDriverException("Only ComPort class allowed");
		}

        /// <summary>
        /// This tries each entry of the parallel baudRates/waitTimes arrays and returns true on the
        /// first rate at which the STR wake-up succeeds. On a failed wake-up, the port is
        /// disconnected before the next entry. Returns false after logging and dumping the log when
        /// no entry works.
        /// </summary>
        private bool ConnectComport()
        {
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "ConnectComport entered"));

            int highestRateIndex = 0;

            // Index i pairs a baud rate with the wait time, in milliseconds, used after each
            // command at that rate; the first entry is the default rate.
            int[] baudRates = new int[] { 9600 };
            int[] waitTimes = new int[] { 50 };

            int defaultBaudRate = baudRates[0];

            // Set communication parameters
            this._myCom.ConnectionParameters["port"] = "COM" + this._spectroParameters.ConnectionDeviceId;
            // The port name is formed from the device ID; for example, ID "3" gives "COM3".
            this._myCom.ConnectionParameters["baudrate"] = defaultBaudRate.ToString();

            this._myCom.ConnectionParameters["databits"] = "8";
            this._myCom.ConnectionParameters["parity"] = "NONE";
            this._myCom.ConnectionParameters["stopbits"] = "1";
            this._myCom.ConnectionParameters["timeout"] = "1000";
            this._myCom.ConnectionParameters["outxonxoff"] = "false";
            this._myCom.ConnectionParameters["inxonxoff"] = "false";
            // RTS is held enabled and CTS output flow control is on, while XON/XOFF is off in both
            // directions.
            this._myCom.ConnectionParameters["rtscontrol"] = "RTS_CONTROL_ENABLE";
            this._myCom.ConnectionParameters["outxctsflow"] = "true";

            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[port] " + this._myCom.ConnectionParameters["port"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[baudrate] " + this._myCom.ConnectionParameters["baudrate"].ToString()));

            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[databits] " + this._myCom.ConnectionParameters["databits"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[parity] " + this._myCom.ConnectionParameters["parity"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[stopbits] " + this._myCom.ConnectionParameters["stopbits"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[timeout] " + this._myCom.ConnectionParameters["timeout"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[outxonxoff] " + this._myCom.ConnectionParameters["outxonxoff"].ToString()));
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[inxonxoff] " + this._myCom.ConnectionParameters["inxonxoff"].ToString()));

            // For each entry, the rate is stored as an int, overwriting the string default written
            // above.
            for (int i = 0; i < baudRates.Length; i++)
            {
                this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baudRates[i]));
                // Set baud rate
                this._myCom.ConnectionParameters["baudrate"] = baudRates[i];

                // Connect to serial port
                try
                {
                    this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Connected " + this._myCom.Connected.ToString()));
                    // An exception from opening the port is logged and rethrown, ending the whole
                    // attempt instead of moving on to the next rate.
                    this._myCom.Connect();
                    this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Connected " + this._myCom.Connected.ToString()));
                }
                catch (Exception ex)
                {
                    this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", ex.Message));
                    throw ex;
                }
                // Ok, still success is not guaranteed yet.
                // Try to wake up the spectro device, it is possible that it takes a pause to wake it up
                try
                {
                    // The wait time is set before the wake-up, because WakeUpSpectro runs through
                    // ExecuteCommand, which uses _defaultWaitTime.
                    this._defaultWaitTime = waitTimes[i];
                    if (baudRates[i] != defaultBaudRate)
                        highestRateIndex = i;

                    this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Waking the Spectro"));
                    // Wake-up failure can come as a false result or as an exception. Both
                    // disconnect and fall through to the next entry.
                    if (WakeUpSpectro())
                    {
                        this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + baudRates[i]));

                        // This branch runs only for an entry other than the default rate. It asks
                        // the device to switch to the default rate and then reopens the port at
                        // that rate.
                        if (baudRates[i] != defaultBaudRate)
                        {
                            // Let's switch back to the default baud rate for communication
                            this._logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Connected at " + baudRates[i]));

                            this.SetBaudRate(defaultBaudRate);

                            this._defaultWaitTime = waitTimes[highestRateIndex];

                            // Change Comport settings manually..
                            this._myCom.ConnectionParameters["baudrate"] = defaultBaudRate;
                            // The port is closed and reopened so the new baud rate parameter takes
                            // effect on the local side as well.
                            this._myCom.Disconnect();
                            this._myCom.Connect();

                            // ..and test connection
                            if (WakeUpSpectro())
                            {
                                this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + baudRates[i]));
                                return true;
                            }

                            // This returns true even when the wake-up at the default rate fails,
                            // leaving the port open.
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // The port is closed after a false wake-up, so the next entry reopens it
                        // at its own rate.
                        this._myCom.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions during wake-up are logged but not rethrown, unlike those from
                    // opening the port.
                    this._myCom.Disconnect();
                    this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Wake up exception: " + ex.Message));
                }
            }

            // No solutions, we have to fail:(
            this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed"));

            this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastError: " + this._lastError));
            this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroError: " + this._lastSpectroError));
            this._logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroResponse: " + this._lastSpectroResponse));

            // The last error, status and response are logged first so that the dumped log shows
            // the final exchange.
            this.DumpLog();
            return false;
        }
        /// <summary>
        /// This uses the per-rate wait set in ConnectComport, 50 ms with the current table.
        /// </summary>
        private bool ExecuteCommand(string command)
		{
			return ExecuteCommand(command, _defaultWaitTime);
		}
        /// <summary>
        /// Returns false only when reading throws. Writing and the status split run outside the try
        /// block, so their exceptions reach the caller. On success, _lastSpectroError and
        /// _lastSpectroResponse hold the split reply for the caller to read.
        /// </summary>
        private bool ExecuteCommand(string command, int waitTime)
		{
			bool result = false;

			//Send command to the spectro
            this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", command));
            this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "WAITTIME", waitTime.ToString()));
			// The wait time is a fixed sleep after writing. Longer operations such as MES, UZC and
			// CAL pass a larger wait so the reply is complete when reading starts.
			this._myCom.WriteData(command + CR);
            this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "command was send"));
			//Wait for the spectro to respond
			Thread.Sleep(waitTime);

			//Retrieve the response from the spectro
			try
			{
                this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "reading response"));
				this._lastSpectroResponse = "";
				// Each ReadData result replaces the previous text, not appending to it, so the
				// kept reply is the read that contains the carriage return.
				while (this._lastSpectroResponse.IndexOf("\r") < 0)
				{
					this._lastSpectroResponse = this._myCom.ReadData();
                    this._logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", this._lastSpectroResponse));
				}
				result = true;
			}
			catch (Exception exc)
			{
				this._lastError = exc.Message;
				this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.Message));
				if (exc.InnerException != null)
				{
					this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.InnerException.Message));
				}
				this._logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.StackTrace));
				return false;
			}

			// Remove the \r from the response
			this._lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
			// Both CR and LF are stripped before splitting, so payload parsing never sees line
			// endings.
			this._lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");

			//Extract the Error Code
			this._lastSpectroError = this._lastSpectroResponse.Substring(0, 4);
			// The payload keeps its leading separator, which is why callers strip a leading comma
			// or drop the first character before splitting.
			this._lastSpectroResponse = this._lastSpectroResponse.Substring(4);

			return result;
		}

		/// <summary>
		/// STR doubles as a liveness check here, because any OK00 reply proves the port and baud
		/// rate work.
		/// </summary>
		private bool WakeUpSpectro()
		{
			// Retrieve the identity from the spectro
			if (ExecuteCommandWithCheck("STR"))
			{
				this._logEntries.Add(new LogVerboseEntry("INIT", "WakeUpSpectro", "Response on command STR : " + this._lastSpectroError + " [" + this._lastSpectroResponse + "]"));
				return true;
			}

			return false;
		}

        /// <summary>
        /// This uses a fixed 500 ms wait and reports success only for an OK00 status, regardless of
        /// whether the exchange threw inside ExecuteCommand.
        /// </summary>
        private bool SetBaudRate(int baudRate)
        {
            this.ExecuteCommand(baudRate + "BR", 500);
            return (this._lastSpectroError == ERROR_NO_ERROR);
        }


        
        /// <summary>
        /// Returns true only when no calibration step is due; it costs one STR exchange with the
        /// instrument.
        /// </summary>
        protected override bool GetCalibrationsState()
        {
            bool White;
            bool Zero;

            return GetCalibrationsStateExact(out White, out Zero);
        }

        /// <summary>
        /// Zero and White come out true when those calibration steps are still due, which is how
        /// CalibrateFirst uses Zero. The result is true only if the status was read and neither
        /// flag was set.
        /// </summary>
        private bool GetCalibrationsStateExact(out bool White, out bool Zero)
        {
            bool isCalibrated = false;

            string CalibStatus = string.Empty;
            bool FireReady;
            bool VoltageLow;

            // Both flags start false, so a failed status read reports no step due while still
            // returning false.
            Zero = false;
            White = false;

            // All three fields of the STR reply are read, but only the calibration string affects
            // the result here.
            if (DevStatusInfo(out FireReady, out VoltageLow, out CalibStatus))
            {

                //Check calibration status, MIN_CM_2300d
                //A bit indicating zero calibration has been done.
                //B bit indicating calibration for non-glossy surface by white tile has been done.
                //C bit indicating calibration for glossy surface by white tile has been done.

                //Format: ABC
                //“000” Not calibrated
                //“100” Zero calibration has been done
                //“010” (calibration for non-glossy surface)Calibration by using white tile has been done.
                //“011” (calibration for glossy surface)Calibration by using white tile has been done.
                //“110” (calibration for non-glossy surface)Zero calibration has already been done and Calibration by using white tile has also been done.
                //“111” (calibration for glossy surface)Zero calibration has already been done and Calibration by using white tile has also been done.

                for (int charindx = 0; charindx < CalibStatus.Length; charindx++)
                {
                    // Only character index 1 of the status string is checked; all other positions
                    // are ignored.
                    switch (charindx)
                    {
                        case 1://Spot(non-glossy surface)
                            switch (CalibStatus[charindx])
                            {
                                // With '0' at index 1, both steps are due. For example, "000" sets
                                // Zero and White, and CalibrateFirst starts with the black step.
                                case '0':
                                    Zero = true;
                                    White = true;
                                    break;
                                case '1':
                                    White = true;
                                    break;
                                // With '2' at index 1, neither flag is set, so "020" counts as
                                // calibrated. Any other character at that position also leaves
                                // both flags false.
                                case '2':
                                    //zero only;
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // For example, "010" sets only White, so isCalibrated stays false and calibration
                // starts at the white step.
                if (!Zero && !White)
                    isCalibrated = true;
            }
            else
                isCalibrated = false;

            return isCalibrated;
        }

        /// <summary>
        /// Sends STR and splits the payload, minus its first character, on commas. Returns true
        /// only when the exchange is OK00 and a non-empty third field is present; FireReady and
        /// VoltageLow are filled from whatever fields exist.
        /// </summary>
        private bool DevStatusInfo(out bool FireReady, out bool VoltageLow, out string CalibStatus)
        {
            bool result = false;

            FireReady = false;
            // VoltageLow defaults to true, so a failed or short reply reads as low voltage.
            VoltageLow = true;
            CalibStatus = string.Empty;

            if (ExecuteCommandWithCheck("STR"))
            {
                // This uses the same parsing convention as IDR in DoInit: the leading separator
                // after the status code is dropped before splitting.
                string[] command = _lastSpectroResponse.Substring(1).Split(new char[] { ',' });
                //command:50,0,000 is a good return
                if (command.Length != 0 && command[0] == "0")
                    FireReady = true;
                // Only an exact "0" in the second field clears the low-voltage flag.
                if (command.Length > 1 && command[1] == "0")
                    VoltageLow = false;
                if (command.Length > 2)
                {
                    // The third field is passed through unchanged; GetCalibrationsStateExact looks
                    // only at its character index 1.
                    CalibStatus = command[2];

                    if (!string.IsNullOrEmpty(CalibStatus))
                        result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The resource base name is built from the driver namespace plus "MessagesCM2300d" in this
        /// assembly. Lookups happen later, when message text is set, so a missing resource does not
        /// fail here.
        /// </summary>
        private void LoadMessages()
        {
            Assembly assem = this.GetType().Assembly;
            string dictionairyMessages = "MessagesCM2300d";
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_MIN_CM2300D_Driver." +
                                                                    dictionairyMessages, assem);
        }

		/// <summary>
		/// This assigns the shared readonly array, so pictureNames and XR_552_pictures refer to the
		/// same three names.
		/// </summary>
		private void SetPictureNames()
		{
			pictureNames = XR_552_pictures;
		}

		/// <summary>
		/// Returns the text from the last '&lt;' through the last '&gt;', brackets included. For
		/// example, "ab&lt;cd&gt;" gives "&lt;cd&gt;". When there is no '&lt;', or the last '&gt;'
		/// does not come after it, as in "a&gt;b&lt;c", the result is empty.
		/// </summary>
		private string ExtractErrorCode(string buffer)
		{
			//Spectro response contains the error code from the spectro encapsulated in < and > tokens
			int startPos = buffer.LastIndexOf("<");

			if (startPos == -1)
				return "";

            // A missing '>' gives -1, which is always below startPos here, so the next check
            // returns empty.
            int endPos = buffer.LastIndexOf(">");
			if (startPos >= endPos)
				return "";

            // The length counts both brackets; in "ab<cd>", start 2 and end 5 give length 4.
            return buffer.Substring(startPos, (endPos - startPos + 1));
		}

        #region Logging

        // Logging spectro settings
        private void LogSettings(string action)
        {
            // Each query's payload is logged raw under a descriptive label. The statuses are not
            // checked, so a failed query logs whatever payload remains from that exchange.
            try
            {
                ExecuteCommand("BR");
                this._logEntries.Add(new LogVerboseEntry(action, "BAUDRATE", this._lastSpectroResponse));
                ExecuteCommand("05CF");
                this._logEntries.Add(new LogVerboseEntry(action, "AUTO TRANSMIT MODE", this._lastSpectroResponse));
                ExecuteCommand("07CF");
                this._logEntries.Add(new LogVerboseEntry(action, "DATA SEPARATOR", this._lastSpectroResponse));
                ExecuteCommand("08CF");
                this._logEntries.Add(new LogVerboseEntry(action, "DELIMITER", this._lastSpectroResponse));
                ExecuteCommand("0BCF");
                this._logEntries.Add(new LogVerboseEntry(action, "HEADER PRINTOUT", this._lastSpectroResponse));
                ExecuteCommand("16CF");
                this._logEntries.Add(new LogVerboseEntry(action, "ILLUMINANT/OBSERVER", this._lastSpectroResponse));
                ExecuteCommand("18CF");
                this._logEntries.Add(new LogVerboseEntry(action, "COLOR METRIC", this._lastSpectroResponse));
                ExecuteCommand("1ECF");
                this._logEntries.Add(new LogVerboseEntry(action, "CALIBRATION TIMEOUT", this._lastSpectroResponse));
            }
            catch (Exception ex)
            {
                this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG SETTINGS", ex.Message));
            }

            // The log is dumped even when a query threw, so the entries gathered before the
            // failure are still written.
            this.DumpLog();
        }

        // Logging battery state
        private void LogBattery(string action)
        {
            // The battery and charger readings are logged raw under fixed labels; ExecuteCommand
            // catches read failures, and this block catches exceptions from writing.
            try
            {
                ExecuteCommand("00BA");
                this._logEntries.Add(new LogVerboseEntry(action, "BATTERY VOLTAGE", this._lastSpectroResponse));

                ExecuteCommand("01BA");
                this._logEntries.Add(new LogVerboseEntry(action, "BATTERY TEMP", this._lastSpectroResponse));

                ExecuteCommand("02BA");
                this._logEntries.Add(new LogVerboseEntry(action, "CHARGER VOLTAGE", this._lastSpectroResponse));

                ExecuteCommand("04BA");
                this._logEntries.Add(new LogVerboseEntry(action, "CHARGE STATE", this._lastSpectroResponse));
            }
            catch (Exception ex)
            {
                this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG BATTERY STATE", ex.Message));
            }

            this.DumpLog();
        }

        // Logging calibration state
        private void LogCalibrationState(string action)
        {
            // The calibration status payload is logged at info level, unlike the verbose settings
            // and battery entries.
            try
            {
                ExecuteCommand("01XD");
                this._logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", this._lastSpectroResponse));
            }
            catch (Exception ex)
            {
                this._logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", ex.Message));
            }

            // Each logging method dumps on its own, so CalibrateEnd writes the log twice, once
            // after the battery block and once here.
            this.DumpLog();
        }
        #endregion
		#endregion
	}
}
