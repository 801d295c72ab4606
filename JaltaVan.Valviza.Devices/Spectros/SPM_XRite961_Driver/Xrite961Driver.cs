/*
 * Drives X-Rite colour measuring instruments over a serial or FTClass connection by sending short
 * text commands ended by CR and reading back replies that end in an angle-bracketed status code
 * such as <00>. Every exchange with the device goes through ExecuteCommand, which leaves its
 * result in the shared fields _lastSpectroResponse and _lastSpectroError, so callers send a
 * command and then check those fields before the next command overwrites them. Initialize finds
 * the port and baud rate, checks the instrument identity and applies settings for its type. Reset,
 * DBClear, Calibrate and the measure steps are staged: the caller passes Start, Continue or
 * Finish, and an InstructionRequred result means a picture and text must be shown before the next
 * stage. Stored samples are listed with GM queries and fetched by header string or index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

using JaltaVan.Valviza.Devices.Interop;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Spectros.Interfacing;
using JaltaVan.Valviza.Devices.Logging;
using JaltaVan.Valviza.Devices.Communications;


namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRite961_Driver
{
	internal class Xrite961Driver : SPM_XRite_Driver, ISpectroDriver, IDisposable
	{
		#region "Private variables"

		/// <summary>
		/// Status code that ExecuteCommand leaves in _lastSpectroError after a successful command;
		/// every success check in this class compares against it.
		/// </summary>
		const string ERROR_NO_ERROR				    = "<00>"; //Faultcode = 0 
		/// <summary>
		/// Accepted as a successful wake-up reply in WakeUpSpectro, together with ERROR_NO_ERROR
		/// and ERROR_MULTI_BAD_COMMAND.
		/// </summary>
		const string ERROR_DEFAULT_LOADED_STATUS	= "<04>";
		const string ERROR_MULTI_BAD_COMMAND	    = "<91>";
		/// <summary>
		/// Read into getReflectionsCommand and sent by MeasureNext to fetch the reflectance data of
		/// the measurement just taken.
		/// </summary>
		const string COMMAND_GETREFLECTIONS_552     = "00000001GM";           
		const string COMMAND_SETAUTOTRANSMIT_OFF    = "0005CF";
		const string COMMAND_SETAUTOTRANSMIT_ON	    = "0105CF";
		
		/// <summary>
		/// Set by Connect: false for a ComPort device, true for an FTClass device. ExecuteCommand
		/// reads replies differently in each case, and the measure and calibrate steps also branch
		/// on it.
		/// </summary>
		bool            IsComport2 ;
		/// <summary>
		/// Pictures in the order measure, calibrate, reset; index 0 is used by MeasureStart, 1 by
		/// CalibrateFirst and 2 by Reset. SetPictureNames fills it from the configured spectro
		/// type.
		/// </summary>
		string[]	    pictureNames;

        string getReflectionsCommand = COMMAND_GETREFLECTIONS_552;
        /// <summary>
        /// Each picture array keeps the same order (measure, calibrate, reset) so that one index
        /// works for every model.
        /// </summary>
        string[] XR_552_pictures  = new string[] {"X-Rite552measure.bmp",  "X-Rite552calibrate.bmp",  "X-Rite552reset.bmp" };
        string[] XR_SP52_pictures = new string[] {"X-RiteSP52measure.bmp", "X-RiteSP52calibrate.bmp", "X-RiteSP52reset.bmp" };
        string[] XR_SP64_pictures = new string[] {"X-RiteSP64measure.bmp", "X-RiteSP64calibrate.bmp", "X-RiteSP64reset.bmp" };
        string[] XR_961_pictures  = new string[] {"X-Rite961measure.bmp",  "X-Rite961calibrate.bmp",  "X-Rite961reset.bmp" };

        enum SpectroTypeFound { XR552, XRSP52, XR961 };
        /// <summary>
        /// Starts as XR961 and is replaced by DoInit once the instrument is identified. It selects
        /// the geometry and decides whether the colour name query is sent in
        /// MeasurementIdentifications.
        /// </summary>
        SpectroTypeFound _curSpectro = SpectroTypeFound.XR961;
		#endregion

		#region ISpectroDriver Members

		#region Properties
            public Dictionary<string, string> CalibrationStatusData
            {
                // Always null; this driver reports no calibration status entries through this
                // property.
                get { return null; }
            }
		#endregion

		#region functions

        /// <summary>
        /// Two-stage reset. Start only shows the reset instruction. Continue closes the serial port
        /// and runs the full Initialize again, then maps its result: Ok gives Success,
        /// CalibrationRequired gives Repeat, and anything else gives Error. A Continue that does
        /// not follow a Start, or any other stage, gives InternalError.
        /// </summary>
        public ResetResult Reset(ResetStage stage)
        {
            if (! SpectroConnected())
            {
                return ResetResult.Error;
            }

            if (stage == ResetStage.Start)
            {
                _abortNow = false;
                // Marks that Start has run, so a later Continue is accepted only after it.
                _resetStage = 1;
                SetInstructionText("InstrReset");
                _lastInstructionPictureID = _basePictureID + 3; // Instruction screen as reset screen is last one in init screen array
                // Index 2 is the reset picture; this throws if SetPictureNames found no matching
                // type and pictureNames is still null.
                _lastInstructionPicture = pictureNames[2];
                _lastInstructionShowOnly = false;
                return ResetResult.InstructionRequred;
            }

            if (stage == ResetStage.Continue && _resetStage == 1)
            {
                // Set before reconnecting so that a second Continue falls through to InternalError
                // and does not reinitialize again.
                _resetStage = 2;
                
                //First close the serial port
                _myCom.Disconnect();

                //...and reconnect and initialize again
                InitResult initResult = Initialize();
                if (initResult == InitResult.Ok)
                {
                    return ResetResult.Success;
                }
                else if (initResult == InitResult.CalibrationRequired)
                {
                    return ResetResult.Repeat;
                }
                else
                {
                    return ResetResult.Error;
                }
            }
            return ResetResult.InternalError;
		}

        /// <summary>
        /// Clears the instrument's sample store in one Start step. The X-Rite 961 gets "01CD" and
        /// every other type gets "03CD". A non-&lt;00&gt; status gives Failed with the error text
        /// set.
        /// </summary>
        public DBClearResult DBClear(DBClearStage stage)
        {
            if (!SpectroConnected())
            {
                return DBClearResult.Error;
            }
            if (stage == DBClearStage.Start)
            {
                _abortNow = false;
                if (_spectroParameters.SpectroType.Equals("X-Rite 961"))
                {
                    ExecuteCommand("01CD");
                }
                else
                {
                    ExecuteCommand("03CD");
                }
                if (_lastSpectroError != ERROR_NO_ERROR)
                {
                    SetErrorText(_lastSpectroError);
                    return DBClearResult.Failed;
                }
                return DBClearResult.Success;
            }
            else
            {
                return DBClearResult.InternalError;
            }
        }
 
		/// <summary>
		/// Builds one header per stored sample, in the form "number: group/#count/label". "GM"
		/// returns how many samples there are, "nnnnn02GM" returns the comma-separated fields of
		/// sample nnnnn, and on models other than the 961 "nnnnn03GM" returns a colour name. Any
		/// exception outside the per-sample loop gives an empty array.
		/// </summary>
		public string[] MeasurementIdentifications()
		{
			// Running count of samples per group number, so each sample gets its position within
			// its own group. It holds 26 slots, and a group number of 26 or more throws in the
			// per-sample try and that sample is skipped.
			int[] numberOfMeasurements = new int[26];
			List<String> res = new List<string>();
			try
			{
				if (ExecuteCommandWithCheck("GM"))
				{
					if (!string.IsNullOrEmpty(_lastSpectroResponse))
					{
						// The bare reply to "GM" is the sample count; a non-numeric reply throws
						// and the outer catch returns an empty list.
						int numberOfSamples = Convert.ToInt32(_lastSpectroResponse);
						if  (numberOfSamples > 0)
						{
							// These are the group names
							string[] groupNames = GetAllGroupNames();

							int index = 0;
							int measurementNr = 1;
							// measurementNr is always index + 1, because sample numbers on the
							// device start at 1.
							for (; index < numberOfSamples; index++, measurementNr++)
							{
								// Sample numbers are zero-padded to five digits, for example
								// sample 12 becomes "0001202GM".
								if (ExecuteCommandWithCheck(measurementNr.ToString("00000") + "02GM"))
								{
									if (!string.IsNullOrEmpty(_lastSpectroResponse))
									{
										try
										{
											string[] tm = _lastSpectroResponse.Split(',');
											// The tenth field (index 9) is the group number, used
											// both to index groupNames and to count samples per
											// group.
											int groupNr = Convert.ToInt32(tm[9]);
											numberOfMeasurements[groupNr]++;
											// Slot 0 of groupNames is never filled, so samples in
											// group 0 get an empty group name. If GG failed,
											// groupNames is empty, this throws, and the sample is
											// skipped.
											string id  = groupNames[groupNr];
											string tms = GetTMStamp(tm);
											// Example: the second sample in group 1 whose first
											// two fields are "5" and "7" gets the label
											// "#2/05:07".
											string measurementID = "#" + numberOfMeasurements[groupNr].ToString() + "/" + tms;
											string colorName = string.Empty;
                                            if (_curSpectro != SpectroTypeFound.XR961
											 && ExecuteCommandWithCheck(measurementNr.ToString("00000") + "03GM")
											 && !string.IsNullOrEmpty(_lastSpectroResponse))
											{
												// A colour name, when the device returns one, takes
												// the place of the timestamp in the label but keeps
												// the per-group count.
												colorName = "#" + numberOfMeasurements[groupNr].ToString() + "/" + _lastSpectroResponse;
											}
											if (string.IsNullOrEmpty(colorName))
												colorName = measurementID;
											// Example: sample 3 in group 2 with no colour name
											// gives "3: B/#1/05:07". Measurement(string) later
											// parses the number before the colon out of this
											// header.
											string header = measurementNr.ToString() + ": " + id + "/" + colorName;
											res.Add(header);

										}
										catch  { }
									}
								}
							}
						}
					}
				}

			}
			catch  
			{
				res = new List<string>();
			}

			return res.ToArray(); 
		}

		/// <summary>
		/// Joins the first two fields of a sample record as two-digit numbers, for example "5","7"
		/// gives "05:07". If either field is missing or not numeric, it returns an empty string.
		/// </summary>
		private string GetTMStamp(string[] tm)
		{
			string tmstamp = string.Empty;
			try
			{
				int dd = Convert.ToInt32(tm[0]);
				int tt = Convert.ToInt32(tm[1]);
				tmstamp = dd.ToString("00") + ":" + tt.ToString("00");
			}
			catch  { }
			return tmstamp;
		}
		
		private string[] GetAllGroupNames()
		{
			string[] s = new string[0];
			string[] GroupNameArray = {"-" , "A", "B", "C", "D", "E", "F", "G", 
                                       "H", "J", "K", "L", "M", "N", "P", "Q", 
                                       "R", "S", "T", "U", "V", "W", "X", "Y", "Z"};
			if (ExecuteCommandWithCheck("GG"))
			{
				int numberOfGroups = Convert.ToInt32(_lastSpectroResponse);
				s = new string[numberOfGroups+1];
				for (int loop = 1; loop <= numberOfGroups; loop++)
				{
					s[loop] = GroupNameArray[loop];
				}
			}
			return s;
		}

		/// <summary>
		/// Sends a command and turns its status into a bool. On failure it logs the code and sets
		/// the error text, but unlike ProcessInitError it keeps the port open.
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
		/// Dispatches calibration stages. Finish is handled before the connection check so that a
		/// calibration can always be closed. Start and Continue first clear state, then show the
		/// instruction and run the calibration command.
		/// </summary>
		public CalibrateResult Calibrate(CalibrationStage stage)
		{
            if (stage == CalibrationStage.Finish)
            {
                return CalibrateEnd();
            }

            if (! SpectroConnected())
            {
                return CalibrateResult.Error;
            }

            ClearState();

            if (stage == CalibrationStage.Start)
            {
                _abortNow = false;
                return CalibrateFirst();
            }

            if (stage == CalibrationStage.Continue)
            {
                return CalibrateNext();
            }
            return CalibrateResult.InternalError;
		}

		public ISpectroMeasurementData Measurement(string measurementName)
		{
			// An empty name means the most recent measurement taken by MeasureNext; any other name
			// must match a header from MeasurementIdentifications exactly.
			if (measurementName == "")
			{
				if (_lastMeasurementData != null)
				{
					// Converts comma decimals to points when values are separated by ", ".
					// Example: "12,5, 30,1" becomes "12,5;30,1", then "12.5;30.1", then "12.5,
					// 30.1", which splits on commas into "12.5" and " 30.1".
					if (_lastMeasurementData.IndexOf(", ") > 0)
					{
						_lastMeasurementData = _lastMeasurementData.Replace(", ", ";");
						_lastMeasurementData = _lastMeasurementData.Replace(",", ".");
						_lastMeasurementData = _lastMeasurementData.Replace(";", ", ");
					}

					// The Lab data from "02001GF" (or "0,0,0" on other models) is passed along
					// with the reflectance values.
					return new MeasurementData(_lastMeasurementData.Split(','), 
                        _lastLab65_10.Split(','), GetSpectroGeometry());
				}
			}
			else
			{
				// The full sample list is queried again on every call, so a lookup by name costs
				// one GM query per stored sample.
				string[] names = this.MeasurementIdentifications();
				for (int i = 0; i < names.Length; i++)
				{
					if (measurementName == names[i])
					{
						// The sample number is the text before the colon, so header "3:
						// B/#1/05:07" gives 3 and the command "00003001GM".
						int numberOfMeasurement = Convert.ToInt32(measurementName.Split(':')[0]);
						// For this the timeout for the Spectro Reader has to be overwritten
						ExecuteCommand(numberOfMeasurement.ToString("00000") + "001GM",400,true);
						if (_lastSpectroError != ERROR_NO_ERROR)
						{
							_logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Command Failed:" + _lastSpectroError));
							SetErrorText(_lastSpectroError);
							return new MeasurementData(null, null, GetSpectroGeometry());
						}
						return new MeasurementData(_lastSpectroResponse.Split(','), null, GetSpectroGeometry());
					}
				}
			}
			// Reached when no header matches, or when the empty name is used before any
			// measurement; the data arrays are null in that case.
			return new MeasurementData(null, null, GetSpectroGeometry());
		}

		public ISpectroMeasurementData Measurement(int measurementIndex)
		{
			// The colon is part of the prefix, so index 3 matches "3: ..." and not "30: ...". The
			// matched header is then looked up again by Measurement(string), which queries the
			// whole list a second time.
			string header = MeasurementIdentifications().FirstOrDefault(n => n.StartsWith(measurementIndex.ToString() + ":"));
			if (header == null)
			{
				return new MeasurementData(null, null, GetSpectroGeometry());
			}
			return Measurement(header);
		}

		/// <summary>
		/// Returns a description of features supported by this device.
		/// </summary>
		public ISpectroFeatures Features
		{
			// Eight feature flags are passed positionally; only the last is false.
			get { return new SpectroFeatures(true, true, true, true, true, true, true, false); }
		}

        #endregion
		#endregion

		#region Public functions

		#region constructor
		public Xrite961Driver()
		{
			
		}
		#endregion

		#endregion
		#region Private functions

        /// <summary>
        /// Loads messages and pictures for the configured type and then tries DoInit. With
        /// AutoDetectPort it tries each serial port in turn, up to ConnectionTrials times per port.
        /// Otherwise it retries the configured port. On Ok or CalibrationRequired it reads the
        /// serial number with "00SN" and logs battery, settings and calibration state.
        /// </summary>
        protected override InitResult Initialize()
        {
            LoadMessages();
            SetPictureNames();

            _logEntries.Add(new LogVerboseEntry("INIT", "INIT", "Start initializing"));
            ClearState();

            // Stays SpectroNotFound when ConnectionTrials is zero or no serial port is listed.
            InitResult result = InitResult.SpectroNotFound;

            if (_spectroParameters.AutoDetectPort)
            {
                var scomms = SerialPorts.Ports;
                foreach (SerialPortDescription scomm in scomms)
                {
                    for (int retry = 0; retry < _spectroParameters.ConnectionTrials; retry++)
                    {
                        // The port under test is written into the shared parameters because
                        // ConnectComport builds the "COMn" name from ConnectionDeviceId. After the
                        // loop it still holds the last port tried.
                        _spectroParameters.ConnectionDeviceId = scomm.Number.ToString();
                        result = DoInit();
                        // Only Failed is retried on the same port. NotFound and InvalidSpectro
                        // move straight on to the next port, and Ok or CalibrationRequired also
                        // stop the port loop below.
                        if (result == InitResult.Ok 
                         || result == InitResult.CalibrationRequired
                         || result == InitResult.SpectroNotFound
                         || result == InitResult.InvalidSpectro)
                        {
                            break;
                        }
                    }
                    if (result == InitResult.Ok)
                    {
                        break;
                    }
                    else if (result == InitResult.CalibrationRequired)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int retry = 0; retry < _spectroParameters.ConnectionTrials; retry++)
                {
                    result = DoInit();
                    // On a fixed port every result except Ok and CalibrationRequired is retried
                    // until ConnectionTrials runs out.
                    if (result == InitResult.Ok 
                     || result == InitResult.CalibrationRequired)
                    {
                        break;
                    }
                }
            }

            if (result == InitResult.Ok 
             || result == InitResult.CalibrationRequired)
            {
                // Done only after a successful init because it needs an identified, configured
                // instrument; the serial number is also copied back into the shared parameters.
                ExecuteCommand("00SN");
                _serialNumber = _lastSpectroResponse;
                _spectroParameters.SpectroSerialNumber = _serialNumber;
                DumpLog();
                LogBattery("INIT");
                LogSettings("INIT");
                LogCalibrationState("INIT");
            }

            return result;
        }

        /// <summary>
        /// One connection and setup attempt. It connects if needed, clears the device with CE,
        /// reads the identity with SV, checks that the identity contains the configured type
        /// string, applies the common and then type-specific settings, sets the device clock and
        /// reads the calibration state. Each failed setting closes the port through
        /// ProcessInitError, so the next attempt reconnects from scratch.
        /// </summary>
        private InitResult DoInit()
        {
            String[] initSettings_common = new String[] {
                        "0301CF",  // Sets one or more "Illuminant and Observer" Modes on
                        "0107CF",  // Sets polarizing filter to none
                        "0008CF",
                        "081ECF"
            };

            String[] initSettings_XR961 = new String[] {
                        COMMAND_SETAUTOTRANSMIT_OFF,
                        "000BCF",  // Sets the data header printout to off
                        "0716CF",  // Sets the rest of the "Illuminant and Observer" Modes on
                        "0218CF"   // Sets one of ("Illuminant and Observer" Modes to the main Mode 
            };

            String[] initSettings_XR552 = new String[] {
                        "0022CF",  // Sets the 1st reflection mode 
                        "0042CF"   // Sets the 2nd reflection mode 
            };

            _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Entering SpectroDriver.Init"));
            
            string type = _spectroParameters.SpectroType;
            _logEntries.Add(new LogInfoEntry("INIT", "DOINIT", "Spectrotype=" + type));

            try
            {
                //Are we connected to the serial port
                if (_myCom == null ||  ! _myCom.Connected)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "DOINIT", "Not connected yet"));
                    // Connect scans baud rates. If none answers, _myCom stays disconnected and the
                    // else branch below returns SpectroNotFound.
                    Connect();
                }

                if (_myCom.Connected)
                {
                    //Clear the Spectro state
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "CE"));
                    ExecuteCommand("CE");

                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "SV"));
                    ExecuteCommand("SV");

                    if (! ProcessInitError())
                    {
                        return InitResult.Failed;
                    }

                    //Check if we are communicating with the correct type of spectro
                    if (_lastSpectroResponse.IndexOf(type) == -1)
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "SETTINGS", "Invalid spectro identity:" + _lastSpectroResponse));
                        _myCom.Disconnect();
                        return InitResult.InvalidSpectro;
                    }
                    _firmware = _lastSpectroResponse.Replace(type, "").Trim();

                    //Setup init parametes for all spectros
                    if (! DoSettings(initSettings_common))
                    {
                        return InitResult.Failed;
                    }

                    // Depending on the spectro setup an spectro specific parameters
                    switch (type)
                    {
                        case "X-Rite 552":
                            if (! DoSettings(initSettings_XR552))
                            {
                                return InitResult.Failed;
                            }
                            _curSpectro = SpectroTypeFound.XR552;
                            break;
                        case "X-Rite 961":
                            if (! DoSettings(initSettings_XR961))
                            {
                                return InitResult.Failed;
                            }
                            _curSpectro = SpectroTypeFound.XR961;
                            break;
                        // Any other type, including SP52 and SP64, gets only the common settings
                        // and is treated as the SP52 kind for geometry and colour-name handling.
                        default:  // SpxxX as well
                            _curSpectro = SpectroTypeFound.XRSP52;
                            break;
                    }

                    //Synchronize clocks
                    String mytime = DateTime.Now.ToString("HH mm ss MM dd yyyy");
                    ExecuteCommand("07CK" + CR.ToString()  + mytime);
                    _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Spectro time set to: " + mytime));

                    //Setup other stuff
                    if (GetCalibrationsState())
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized"));
                        if (_curSpectro == SpectroTypeFound.XR552)
                            Play_ReadyForUse_Tune();
                        return InitResult.Ok;
                    }
                    else
                    {
                        _logEntries.Add(new LogInfoEntry("INIT", "SETTINGS", "Spectro succesfully initialized but requires calibration"));
                        if (_curSpectro == SpectroTypeFound.XR552)
                            Play_IneedCalibration_Tune();
                        return InitResult.CalibrationRequired;
                    }
                }
                else
                {
                    //NotConnected
                    SetErrorText("NotConnected");
                    _myCom.Disconnect();
                    return InitResult.SpectroNotFound;
                }
            }
            catch (Exception ex)
            {
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", ex);
                _lastError = ex.Message + (ex.InnerException != null ? ex.InnerException.Message : "");
                _myCom.Disconnect();
                return InitResult.InvalidSpectro;
            }
        }

        /// <summary>
        /// Sends the commands in order and stops at the first one whose status is not &lt;00&gt;;
        /// by then ProcessInitError has already closed the port.
        /// </summary>
        private bool DoSettings(String[] initCommands)
        {
            for (int i = 0; i < initCommands.Length; i++)
            {
                _logEntries.Add(new LogVerboseEntry("INIT", "SETTINGS", "Setting:" + initCommands[i]));
                ExecuteCommand(initCommands[i]);
                if (! ProcessInitError())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Played only on the X-Rite 552 when init finds that calibration is needed: three short,
        /// three long and three short tones on pitch 2.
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
        /// Played only on the X-Rite 552 after a successful init: five 100 ms tones rising and
        /// falling over pitches 1, 2, 3.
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
        /// Sets the pitch with "0&lt;pitch&gt;01CF", sounds it with "&lt;duration&gt;BP" and then
        /// sleeps for the duration. Example: pitch 2 and 50 gives "0201CF" then "50BP". On a plain
        /// serial port each ExecuteCommand also waits at least 200 ms.
        /// </summary>
        private void PlayTone(int pitch, int Duration)
        {
            String PTcommand = "0" + pitch.ToString() + "01CF";

            // Execute the command
            ExecuteCommand(PTcommand);

            String TDcommand = Duration.ToString() + "BP";
            ExecuteCommand(TDcommand);

            Thread.Sleep(Duration);
        }

        /// <summary>
        /// Like ExecuteCommandWithCheck but also disconnects, because during init a failed command
        /// means the attempt must start again from a fresh connection.
        /// </summary>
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
        #endregion

        #region Measurement
        /// <summary>
        /// First measure step. It refuses to measure while calibration is required. On a plain
        /// serial port "0201SM" is sent now, and on FTClass it is deferred to MeasureNext. It then
        /// asks the caller to show the measure instruction as a display-only screen.
        /// </summary>
        protected override MeasureResult MeasureStart()
        {
            if (!GetCalibrationsState())
            {
                _lastError = "Measurement not possible: Spectro requires calibration";
                return MeasureResult.Error;
            }
            if (!IsComport2)
            {
                ExecuteCommand("0201SM");
                if (_lastSpectroError != ERROR_NO_ERROR)
                {
                    SetErrorText(_lastSpectroError);
                    return MeasureResult.InternalError;
                }
            }


            _measureStage = 1;
            SetInstructionText("InstrMeas");
            _lastInstructionPictureID = 1 + _basePictureID;
            _lastInstructionPicture =  pictureNames[0];
            _lastInstructionShowOnly = true;
            return MeasureResult.InstructionRequred;
        }

        /// <summary>
        /// Second measure step, valid only right after MeasureStart. It waits for the measurement
        /// to be taken, then reads the reflectances and, on the 961, the Lab values. Success or
        /// MeasurementOkButCalibrationRequired depends on the calibration state read afterwards.
        /// </summary>
        protected override MeasureResult MeasureNext()
		{
            if (_measureStage == 1)
            {
				// Moved on at once so that a repeated call returns InvalidPhase and does not
				// measure twice.
				_measureStage = 2;
				bool measured = false;
				
				if (IsComport2)
				{
					// On FTClass the measure command is sent here with a 3 s window for its
					// acknowledgement.
					ExecuteCommand("0201SM",3000,true);
					if (_lastSpectroError  != ERROR_NO_ERROR)
					{
						SetErrorText(_lastSpectroError);
						return MeasureResult.InternalError;
					}

					// Start waiting for the response.. Timeout wil be 3 minutes
					ExecuteCommand(null,180*1000,true);
					
					if (_lastSpectroError != ERROR_NO_ERROR)
					{
						SetErrorText(_lastSpectroError);
						return MeasureResult.InternalError;
					}
					else
					{
						measured = true;
					}
				} 
				else
				{
					//Wait while measuring
					DoPoll(2000);
					if (_abortNow == false)
					{
						try
						{
							// Pending data from the measurement is read and thrown away, and read
							// errors are ignored, so the reflectance reply below starts from an
							// empty buffer.
							_myCom.ReadData();
						}
						catch {}

						_myCom.Flush();
						measured = true;
					}
					else
					{
						_myCom.Flush();
						_abortNow = false;
						return MeasureResult.Aborted;
					}
				}

				if (measured)
				{					
					ExecuteCommand(getReflectionsCommand);
					if (_lastSpectroError  != ERROR_NO_ERROR)
					{
						SetErrorText(_lastSpectroError);
						return MeasureResult.InternalError;
					}
					_lastMeasurementData =  _lastSpectroResponse;
					if (_spectroParameters.SpectroType.Equals("X-Rite 961"))
					{
						// Only the 961 is asked for Lab data; other models get a fixed "0,0,0" so
						// that Measurement("") can always split it.
						ExecuteCommand("02001GF");
						if (_lastSpectroError  != ERROR_NO_ERROR)
						{
							return MeasureResult.InternalError;
						}
						_lastLab65_10 =  _lastSpectroResponse;
					}
					else
					{
						_lastLab65_10 = "0,0,0";
					}

					LogBattery("MEASURE");
					if (GetCalibrationsState())
					{
						LogMeasurement(true);
						return MeasureResult.Success;
					}
					else
					{
						LogMeasurement(false);
						return MeasureResult.MeasurementOkButCalibrationRequired;
					}
				}
				return MeasureResult.InternalError;
			}
            return MeasureResult.InvalidPhase;
		}
        #endregion

        #region Calibration
        /// <summary>
        /// First calibration step. It only sets stage 1 and returns the calibrate instruction for
        /// display.
        /// </summary>
        private CalibrateResult CalibrateFirst()
        {
            _calibrationStage = 1;
            SetInstructionText("InstrCal");
            _lastInstructionPictureID = _basePictureID + 2; // Instruction screen as calibration screen is last one in init screen array
            _lastInstructionPicture = pictureNames[1];
            _lastInstructionShowOnly = true;
            return CalibrateResult.InstructionRequred;
        }

		/// <summary>
		/// Runs "YZ" once after CalibrateFirst. The connection timeout is raised to 180000 before
		/// the command, and on FTClass ExecuteCommand also polls for up to 180 s. A failure resets
		/// the stage to 0 so a new Start is needed.
		/// </summary>
		private CalibrateResult CalibrateNext()
        {
            if (_calibrationStage == 1)
            {
                _calibrationStage = 2;

                LogBattery("CALIBRATE");
                LogCalibrationState("CALIBRATE");

                _myCom.ConnectionParameters["timeout"] = "180000";

                if (IsComport2)
                {
                    ExecuteCommand("YZ",180*1000,true);
                }
                else
                {
                    ExecuteCommand("YZ");
                }

                if (_lastSpectroError != ERROR_NO_ERROR)
                {
                    SetErrorText(_lastSpectroError);
                    _calibrationStage = 0;
                    return CalibrateResult.Failed;
                }

                return CalibrateResult.Success;
            }
            return CalibrateResult.InternalError;
		}

        /// <summary>
        /// Closes a calibration whatever its stage, resetting the stage and logging battery and
        /// calibration state.
        /// </summary>
        private CalibrateResult CalibrateEnd()
        {
            _calibrationStage = 0;
            LogBattery("CALIBRATE");
            LogCalibrationState("CALIBRATE");
            return CalibrateResult.Finished;
        }
        #endregion

		#region private functions

        /// <summary>
        /// Creates the connection device and records its class in IsComport2 before any command is
        /// sent, since ExecuteCommand reads IsComport2. Any class other than ComPort or FTClass
        /// throws.
        /// </summary>
        private bool Connect()
        {
            CreateConnectionDevice();
            if (_myCom.DeviceClass == ConnectionDeviceClasses.ComPort)
            {
                IsComport2 = false;
                return ConnectComport();
            }
            else if (_myCom.DeviceClass == ConnectionDeviceClasses.FTClass)
            {
                IsComport2 = true;
                return ConnectComport();
            }
            else
            {
                throw new SpectroDriverException("Only ComPort classes allowed");
            }
        }
        
        /// <summary>
        /// Opens the port at 8N1 without XON/XOFF and tries each baud rate in turn, starting at
        /// 9600. Slower rates get a longer default wait per command, for example 2400 uses 200 ms.
        /// The first rate at which WakeUpSpectro succeeds is used. If that is not 9600, the device
        /// is told to switch to 9600 and the port is reopened at 9600. It returns true once a
        /// wake-up succeeded, and false after every rate failed.
        /// </summary>
        private bool ConnectComport()
        {
            this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "ConnectComport entered"));

            int waitTimeIndex = 0;
            // Index i in baudRates pairs with index i in waitTimes; keep both arrays the same
            // length and order.
            int[] baudRates =  new int[] { 9600, 19200, 4800, 2400, 1200, 600, 300  };
            //Index                            0      1      2     3      4     5    6
            int[] waitTimes  =  new int[] {   50,    25,  100,  200,   400,  900, 1600 };

            int spectroBaudrate = baudRates[0];
            // Set up defaults
            _myCom.ConnectionParameters["port"] = "COM" + _spectroParameters.ConnectionDeviceId;
            _myCom.ConnectionParameters["baudrate"] = spectroBaudrate.ToString();
            _myCom.ConnectionParameters["databits"] = "8";
            _myCom.ConnectionParameters["parity"] = "NONE";
            _myCom.ConnectionParameters["stopbits"] = "1";
            // 200 ms here is the initial port timeout; CalibrateNext later raises it for the long
            // calibration command.
            _myCom.ConnectionParameters["timeout"] = "200";
            _myCom.ConnectionParameters["outxonxoff"] = "false";
            _myCom.ConnectionParameters["inxonxoff"] = "false";

            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[port] " + _myCom.ConnectionParameters["port"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[baudrate] " + _myCom.ConnectionParameters["baudrate"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[databits] " + _myCom.ConnectionParameters["databits"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[parity] " + _myCom.ConnectionParameters["parity"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[stopbits] " + _myCom.ConnectionParameters["stopbits"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[timeout] " + _myCom.ConnectionParameters["timeout"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[outxonxoff] " + _myCom.ConnectionParameters["outxonxoff"].ToString()));
            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "[inxonxoff] " + _myCom.ConnectionParameters["inxonxoff"].ToString()));

            //First of all try baud rate 1
            for (int baudRateTry = 0; baudRateTry < baudRates.Length; baudRateTry++)
            {
                this._logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "BaudRate " + baudRates[baudRateTry]));

                //Set Possible spectro baudrate
                _myCom.ConnectionParameters["baudrate"] = baudRates[baudRateTry];

                //Connect to serial port
                try
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Connected " + _myCom.Connected.ToString()));

                    _myCom.Connect();

                    _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Connected " + _myCom.Connected.ToString()));
                }
                catch (Exception exc)
                {
                    _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", exc.Message));
                    // An exception while opening the port is not retried at another rate; it goes
                    // up to DoInit, which returns InvalidSpectro.
                    throw exc;
                }

                //Set correct timoeout and wakeup spectro
                try
                {
                    //Should be enough to quit...
                    _defaultWaitTime = waitTimes[baudRateTry];

                    //Remember the correct index
                    if (baudRates[baudRateTry] != spectroBaudrate)
                    {
                        waitTimeIndex = baudRateTry;
                    }

                    _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Waking the Spectro"));
                    //... team up with the spectro
                    if (WakeUpSpectro())
                    {
                        _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Baudrate " + baudRates[baudRateTry]));

                        //If necessary set correct baudrate
                        if (baudRates[baudRateTry] != spectroBaudrate)
                        {
                            _logEntries.Add(new LogVerboseEntry("INIT", "CONNECT", "Connected at " + baudRates[baudRateTry]));

                            //Set to preferred baud rate
                            SetBaudRate(spectroBaudrate);

                            //Use correct timeout immediatly
                            _defaultWaitTime = waitTimes[waitTimeIndex];

                            //Use correct connection parameters now...
                            _myCom.ConnectionParameters["baudrate"] = spectroBaudrate;

                            //Disconnect - Needed? It seems to be...
                            _myCom.Disconnect();
                            _myCom.Connect();

                            //... and retry wakeup spectro
                            if (WakeUpSpectro())
                            {
                                _logEntries.Add(new LogInfoEntry("INIT", "CONNECT", "Baudrate " + baudRates[baudRateTry]));
                            }
                        }

                        //Successfully connected
                        return true;
                    }
                    else
                    {
                        _myCom.Disconnect();
                    }
                }
                catch (Exception exc)
                {
                    _myCom.Disconnect();
                    _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Wake up exception: " + exc.Message));
                }
            }

            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "Connection Failed" ));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastError: " + _lastError));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroError: " + _lastSpectroError));
            _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", "lastSpectroResponse: " + _lastSpectroResponse));
            DumpLog();
    		
            return false;
        }

        /// <summary>
        /// Uses _defaultWaitTime, which ConnectComport chose for the current baud rate.
        /// </summary>
        private void ExecuteCommand(string command)
        {
            ExecuteCommand(command, _defaultWaitTime, true);
        }

        /// <summary>
        /// Sends one command and leaves the reply in _lastSpectroResponse and its status code in
        /// _lastSpectroError. The code is the last &lt;..&gt; in the reply and is removed from the
        /// response text. A reply without a code, or any read exception, leaves a status other than
        /// &lt;00&gt;, so callers treat it as a failure. After any such failure a CE is sent to
        /// clear the device.
        /// </summary>
        private void ExecuteCommand(string command, int waitTime, bool StopReader)
        {
            // Every wait is at least 200 ms, whatever the caller passed.
            if (waitTime < 200)
            {
                waitTime = 200;
            }
            _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "WAITTIME", waitTime.ToString()));

            // On FTClass a null or empty command sends nothing; this is how MeasureNext waits for
            // the result of a measurement started earlier.
            if (IsComport2 && string.IsNullOrEmpty(command))
            {
                _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Waiting for response code.."));
            
                _myCom.Flush();
            }
            else
            {
                _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", command));
                _myCom.WriteData(command + CR.ToString());
                _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "command was send"));
            }

             // A plain serial port always sleeps the whole wait before reading; FTClass instead
             // polls in the loop below.
             if (!IsComport2)
            {
                Thread.Sleep(waitTime);
            }

            try
            {
                _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "reading response"));
                _lastSpectroResponse = "";


                if (IsComport2)
                {
                    // FTClass polls every 100 ms for at least 1 s. Example: a 3000 ms wait gives
                    // up to 30 reads, and the loop ends early as soon as a read contains '>'. Each
                    // read replaces the previous one, so only the last read is kept.
                    if (waitTime < 1000)
                        waitTime = 1000; // At least 1 second ...
                    int sleepTime = 100; // .. in 100 ms ticks 
                    int waitTimeCount = waitTime;
                    if (waitTimeCount < sleepTime) waitTimeCount = sleepTime;

                    do
                    {
                        System.Threading.Thread.Sleep(sleepTime);
                        _lastSpectroResponse = _myCom.ReadData();
                        if (!string.IsNullOrEmpty(_lastSpectroResponse)
                         && _lastSpectroResponse.IndexOf(">") >= 0)
                        {
                            waitTimeCount = 0;
                        }
                        waitTimeCount -= sleepTime;
                    } while (waitTimeCount > 0);

                    _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Received: " + _lastSpectroResponse));
                    if (StopReader)
                    {
                        CancelReader();
                    }
                }
                else
                {
                    // On a plain serial port reading repeats until some read contains '<'; only an
                    // exception from ReadData ends the loop without one.
                    while (_lastSpectroResponse.IndexOf("<") < 0)
                    {
                        _lastSpectroResponse = _myCom.ReadData();
                        _logEntries.Add(new LogVerboseEntry("EXECUTECOMMAND", "COMMAND", "Received: " + _lastSpectroResponse));
                    }
                }
            }
            catch (Exception exc)
            {
                _lastError = exc.Message;
                // An empty status never equals <00>, so every caller's success check fails after a
                // read exception.
                _lastSpectroError = "";
                _logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.Message));
                if (exc.InnerException != null)
                {
                    _logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.InnerException.Message));
                }
                _logEntries.Add(new LogErrorEntry("EXECUTECOMMAND", "COMMAND", exc.StackTrace));
                return;
            }

            // CR and LF are removed first so that the status code and the data fields come back
            // without line ends.
            _lastSpectroResponse = _lastSpectroResponse.Replace("\r", "");
            _lastSpectroResponse = _lastSpectroResponse.Replace("\n", "");

            _lastSpectroError = ExtractErrorCode(_lastSpectroResponse);
            if (_lastSpectroError != "")
            {
                // Replace removes every copy of the code text, not only the trailing one.
                _lastSpectroResponse = _lastSpectroResponse.Replace(_lastSpectroError,"");
            }

            // This also runs for codes that WakeUpSpectro accepts, such as <04>, and the reply to
            // this CE is not read.
            if (_lastSpectroError != ERROR_NO_ERROR)
            {
                //Clear the errors and stuff
                _myCom.WriteData("CE" + CR.ToString());
                _myCom.Flush();
            }
        }

        /// <summary>
        /// On FTClass it writes null to the connection after a reply; on a plain serial port it
        /// does nothing.
        /// </summary>
        private void CancelReader()
        {
            if (IsComport2)
            {
                _myCom.WriteData(null);
            }
        }

        /// <summary>
        /// Sends CE and accepts &lt;00&gt;, &lt;04&gt; or &lt;91&gt; as a sign that the device is
        /// answering at this baud rate. On any other status it repeats CE once, then logs and dumps
        /// the result.
        /// </summary>
        private bool WakeUpSpectro()
        {
            ExecuteCommand("CE");
            //Note: At this stage the following error response was valid:
            //      <04>: The color machine has just been powered-up and the RAM has 
            //      been loaded with default status values.  The default values are:
            this._logEntries.Add(new LogVerboseEntry("INIT", "WakeUpSpectro", "Response on command CE : " + _lastSpectroResponse));

            bool wakeUpResult = false;
            if (   _lastSpectroError == ERROR_NO_ERROR
                || _lastSpectroError == ERROR_DEFAULT_LOADED_STATUS
                || _lastSpectroError == ERROR_MULTI_BAD_COMMAND)
            {
                wakeUpResult = true;
            }
            else
            {
                _logEntries.Add(new LogErrorEntry("INIT", "WakeUpSpectro", "Error on command CE : " + _lastSpectroError));
            
                ExecuteCommand("CE"); //Repeat...
                _logEntries.Add(new LogErrorEntry("INIT", "WakeUpSpectro", "Response on repeated command CE : " + _lastSpectroResponse));
                if (   _lastSpectroError == ERROR_NO_ERROR
                    || _lastSpectroError == ERROR_DEFAULT_LOADED_STATUS
                    || _lastSpectroError == ERROR_MULTI_BAD_COMMAND)
                {
                    wakeUpResult = true;
                }
            }

            if (wakeUpResult)
            {
                _logEntries.Add(new LogInfoEntry("INIT", "WakeUpSpectro", "WakeUp: Okay"));
            }
            else
            {
                _logEntries.Add(new LogErrorEntry("INIT", "WakeUpSpectro", "Wakeup failed, error on command CE : " + _lastSpectroError));
            }
            
            DumpLog();

            return wakeUpResult;
        }

		/// <summary>
		/// Sends "&lt;rate&gt;BR" with a 500 ms wait, for example "9600BR", and reports whether the
		/// status was &lt;00&gt;.
		/// </summary>
		private bool SetBaudRate(int baudRate)
		{
			ExecuteCommand( baudRate.ToString() + "BR",500,true);
            return (_lastSpectroError == ERROR_NO_ERROR);
		}

        /// <summary>
        /// Sends "01XD" and returns true only when the trimmed reply is exactly "00" and the status
        /// is &lt;00&gt;. Otherwise the error text is looked up from the reply with "_01XD"
        /// appended, and any exception from that lookup is ignored.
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
            return (_lastSpectroError == ERROR_NO_ERROR);
		}

        /// <summary>
        /// Picks the message resource for the configured type: Messages552, MessagesSP52, or
        /// Messages961 for the 961, the SP64 and any other type.
        /// </summary>
        private void LoadMessages()
        {
             string type = _spectroParameters.SpectroType;
            Assembly a = this.GetType().Assembly;
            string messageFile = "Messages961";
            if (type == "X-Rite 552")
                messageFile = "Messages552";
            else if (type == "X-Rite SP52")
                messageFile = "MessagesSP52";
            _messageManager = new ResourceManager("JaltaVan.Valviza.Devices.Spectros.SPM_XRite961_Driver." + messageFile, a);
            
        }

		/// <summary>
		/// Any type not listed leaves pictureNames unchanged, which is null on a fresh driver.
		/// </summary>
		private void SetPictureNames()
		{
            string type = _spectroParameters.SpectroType;

            if (type == "X-Rite 552")
			{
                pictureNames = XR_552_pictures;
    			return;
			}
            if (type == "X-Rite SP52")
			{
                pictureNames = XR_SP52_pictures;
				return;
			}
			if (type == "X-Rite SP64")
			{
                pictureNames = XR_SP64_pictures;
				return;
			}
			if (type == "X-Rite 961")
			{
                pictureNames = XR_961_pictures;
			}
		}

		/// <summary>
		/// Returns the text from the last '&lt;' to the last '&gt;', for example
		/// "12.3,45.6&lt;00&gt;" gives "&lt;00&gt;". It returns an empty string when there is no
		/// '&lt;' or when the last '&gt;' comes before the last '&lt;'.
		/// </summary>
		private string ExtractErrorCode(string buffer)
		{
			int startP = buffer.LastIndexOf('<');
			if (startP == -1)
			{
				return "";
			}
			int stopP = buffer.LastIndexOf('>');
			if (startP >= stopP)
			{
				return  "";
			}
			return buffer.Substring(startP,stopP - startP + 1);
		}

		/// <summary>
		/// Reads back baud rate and configuration values with their query commands and logs each
		/// reply. ExecuteCommand catches its own read errors, so the catch here only covers logging
		/// failures.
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
            catch (Exception err)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG SETTINGS", err.Message));
            }
            DumpLog();
		}

		/// <summary>
		/// Queries four battery and charger values with "00BA", "01BA", "02BA" and "04BA" and logs
		/// each reply under the given action name.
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
            catch(Exception err)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG BATTERY STATE", err.Message));                
            }
            DumpLog(); 
		}

		private void LogCalibrationState(string action)
		{
            try
            {
                //	"0000"	calibration is present and up to date
                //	"0001"	White calibration not available. Re-calibration required
                //	"0002"  Black calibration not available. Re-calibration required.
                //	"0004"  No calibration data present. Calibration required
                //	"0008"  User Calibration and HPR plates are different. Calibration required.
                ExecuteCommand("01XD");
                _logEntries.Add(new LogInfoEntry(action, "CALIBRATION STATUS", _lastSpectroResponse));                
            }
            catch (Exception err)
            {
                _logEntries.Add(new LogErrorEntry(action, "CANNOT LOG CALIBRATION STATE", err.Message));                
            }
            DumpLog(); 
		}

        /// <summary>
        /// The 552 and 961 report 0/45 geometry, the SP52 kind reports diffuse/8. Before DoInit has
        /// run, _curSpectro is still XR961.
        /// </summary>
        private MeasurementDeviceGeometry GetSpectroGeometry()
        {
            switch (_curSpectro)
            {
                case SpectroTypeFound.XR552:
                case SpectroTypeFound.XR961:
                    return MeasurementDeviceGeometry.Xz0_45xc;
                case SpectroTypeFound.XRSP52:
                    return MeasurementDeviceGeometry.Xdiffuse_8observer;

                default:
                    return MeasurementDeviceGeometry.Unknown;
            }
		}
        #endregion
    }
}
