/*
 * Drives an automatic film applicator over a serial link by exchanging request and response
 * packets with a main board and a heated bed option, each addressed by a conversation id. Every
 * exchange goes through SendRequest, which writes a packet and parses the first reply; a special
 * response carries an error code that InterpreteSpecialResponse turns into text. Initialize()
 * searches or opens a port through DoInit, which also reads device information, and
 * Initialize(InitStage) then runs the two-call hardware initialization whose progress is kept in
 * _initialisationStage. A film run is a series of Run(RunStage) calls that step _runStage through
 * instructions, vacuum switching and moves, and each move waits by polling until the carrier
 * stops. The status getters each query one value and can append a readable line to a
 * FilmApplicatorStatus, which GetCurrentStatus gathers and writes to the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JaltaVan.Valviza.Devices.Communications;
using JaltaVan.Valviza.Devices.FilmApplicators.Helpers;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers;
using static JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Enumerations;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Results;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;
using JaltaVan.Valviza.Devices.Logging;
using IFilmApplicatorCommandResult=JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.IFilmApplicatorCommandResult;

namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen
{
    /// <summary>
    /// The connection (_myCom), settings, log entries, instruction fields and the two stage
    /// counters used throughout are not declared in this class and are inherited from
    /// FilmApplicatorDriver; the only fields of its own are the picture name and the disposal flag.
    /// </summary>
    public class TqcSheenAutomaticFilmApplicatorStandardDriver : FilmApplicatorDriver, IFilmApplicatorDriver, IDisposable
    {
        #region Fields

        /// <summary>
        /// Bitmap name attached to every instruction set by InitializeFirst and
        /// RunStageSetInstruction, always paired with picture id _basePictureID + 2.
        /// </summary>
        private const string pictureName = "TqcSheenAfaStandard1.bmp";

        private bool disposedValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads the message resources before anything else, so _messageManager is set by the time
        /// any other member runs.
        /// </summary>
        public TqcSheenAutomaticFilmApplicatorStandardDriver()
        {
            LoadMessages();
        }

        #endregion

        #region IFilmApplicatorDriver Members

        public FilmApplicatorDeviceTypes DeviceType => FilmApplicatorDeviceTypes.Standard;

        /// <summary>
        /// A new object is built on each read. Distances and speeds are in micrometres, so 430000
        /// is 430 mm of travel and 500000 is 500 mm/s; RunNext uses MinimumDistanceMuMeter (0) as
        /// the return position at the end of a run.
        /// </summary>
        public IFilmApplicatorFeatures Features
            => new FilmApplicatorFeatures
            {
                MinimumDistanceMuMeter = 0,
                MaximumDistanceMuMeter = 430000,
                MinimumSpeedMuMeterPerS = 1000,
                MaximumSpeedMuMeterPerS = 500000,
                MinimumHeatedBedTemperatureCelcius = 25,
                MaximumHeatedBedTemperatureCelcius = 125
            };

        /// <summary>
        /// The port comes from ConnectionSettings.ConnectionDeviceid, which Initialize overwrites
        /// for each port during auto-detection. Exceptions from the parameter setup or the connect
        /// call are caught and their message stored in ReasonForFailure instead of being rethrown,
        /// so callers must inspect the result.
        /// </summary>
        public IFilmApplicatorCommandResult Connect()
        {
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = "Connect" };

            // Runs outside the try block, so an exception here reaches the caller; when called
            // from DoInit it is caught there.
            CreateConnectionDevice();

            try
            {

                // A fresh list on every call means the Add calls below never meet keys left over
                // from an earlier connection; SortedList.Add throws on a duplicate key.
                this._myCom.ConnectionParameters = new System.Collections.SortedList();
                this._myCom.ConnectionParameters.Add("port", Settings.ConnectionSettings.ConnectionDeviceid);
                this._myCom.ConnectionParameters.Add("stopbits", "1");
                this._myCom.ConnectionParameters.Add("parity", "None");
                // Fixed line settings: 57600 baud, 8 data bits, one stop bit, no parity and RTS
                // held disabled.
                this._myCom.ConnectionParameters.Add("baudrate", "57600");
                this._myCom.ConnectionParameters.Add("databits", "8");
                this._myCom.ConnectionParameters.Add("rtscontrol", "RTS_CONTROL_DISABLE");
                this._myCom.Connect();
            }
            catch (Exception ex)
            {
                result.ReasonForFailure = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Writes an empty payload, waits 1.5 seconds and then reads twice; the first read's result
        /// is discarded and only the second decides, returning true when it yields null. A missing
        /// or disconnected port returns false. Because of the sleep every call blocks at least 1.5
        /// s, which is the cost OperationalState pays only when full is true.
        /// </summary>
        public bool IsDeviceInRemoteControlMode()
        {
            if (this._myCom != null && this._myCom.Connected)
            {
                this._myCom.WriteDataBinary(System.Text.Encoding.ASCII.GetBytes(string.Empty));
                System.Threading.Thread.Sleep(1500);
                this._myCom.ReadDataBinary();
                if (this._myCom.ReadDataBinary() == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two-call handshake keyed on _initialisationStage. SettingsAreRequired runs
        /// InitializeFirst and arms the stored stage as HardwareIsBusy; a later HardwareIsBusy call
        /// runs InitializeNext only when armed and then disarms it. A HardwareIsBusy call without a
        /// preceding first stage leaves the result at Error, and InitIsComplete only resets the
        /// stored stage. The log is flushed before every return.
        /// </summary>
        public HardwareInitializeResult Initialize(InitStage stage)
        {
            HardwareInitializeResult result = HardwareInitializeResult.Error;

            ClearState();

            switch (stage)
            {
                case InitStage.SettingsAreRequired:
                    this._initialisationStage = (int)InitStage.SettingsAreRequired;
                    result = InitializeFirst();
                    // Set after InitializeFirst returns, so it replaces whatever that method
                    // stored; the next HardwareIsBusy call proceeds even when InitializeFirst
                    // found the device already initialized.
                    this._initialisationStage = (int)InitStage.HardwareIsBusy;
                    break;
                case InitStage.HardwareIsBusy:
                    {
                        if (this._initialisationStage == (int)InitStage.HardwareIsBusy)
                        {
                            result = InitializeNext();
                            this._initialisationStage = (int)InitStage.SettingsAreRequired;
                        }
                        break;
                    }
                case InitStage.InitIsComplete:
                    this._initialisationStage = (int)InitStage.SettingsAreRequired;
                    break;
            }
            DumpLog();
            return result;
        }

        /// <summary>
        /// Returns an empty status when there is no live connection. Otherwise each getter sends
        /// its own request and appends lines to the per-conversation StatusLines lists in this
        /// fixed order, and DumpCurrentState then copies every line into the log. result is created
        /// here as a FilmApplicatorStatus, so each as cast yields the same non-null object.
        /// </summary>
        public override IFilmApplicatorStatus GetCurrentStatus()
        {
            IFilmApplicatorStatus result = new FilmApplicatorStatus();
            if (this._myCom != null && this._myCom.Connected)
            {
                GetMainBoardHardwareStatus(result as FilmApplicatorStatus);
                GetMainBoardMovement(result as FilmApplicatorStatus);
                GetMainBoardPosition(result as FilmApplicatorStatus);
                GetMainBoardClamp(result as FilmApplicatorStatus);
                GetMainBoardVacuumpump(result as FilmApplicatorStatus);
                GetMainBoardVacuumvalve(result as FilmApplicatorStatus);
                GetMainBoardLifterPosition(result as FilmApplicatorStatus);
                GetHeatedBedHardwareStatus(result as FilmApplicatorStatus);
                GetHeatedBedProbeTemperature(result as FilmApplicatorStatus);
                DumpCurrentState(result as FilmApplicatorStatus);
            }
            return result;
        }

        /// <summary>
        /// Returns true unless the main board answers with a GetAFAValueResponse of exactly four
        /// payload bytes whose DeviceNotInitialized flag is clear; no answer, a special response or
        /// a wrong length all count as needing initialization. The test (status | flag) == status
        /// holds when every bit of the flag is already set in status. Through
        /// GetHardwareStatusResponse and SendRequest this can cost up to nine write and read
        /// cycles.
        /// </summary>
        public bool RequiresInitialization()
        {
            CommandResponsePacket response = GetHardwareStatusResponse(ConversationIds.MainBoard);

            if (response != null && response.PacketType == ResponsePacketTypes.GetAFAValueResponse && response.PayLoadDataLength == 4)
            {
                MainBoardHardwareStatus status = (MainBoardHardwareStatus)System.BitConverter.ToUInt32(response.PayloadData, 0);
                return (status | MainBoardHardwareStatus.DeviceNotInitialized) == status;
            }
            return true;
        }

        /// <summary>
        /// Checks stop at the first failure, in this order: connection, optional remote-mode probe,
        /// initialization flag, lifter position. The connection check has to come first because
        /// every later step writes through _myCom.
        /// </summary>
        public DeviceOperationalStates OperationalState(bool full)
        {
            if (this._myCom == null || !this._myCom.Connected)
            {
                // If port is not available the device most likely is not physically connected to the computer 
                return DeviceOperationalStates.NotPysicallyConnected;
            }
            if (full && (this as IFilmApplicatorDriver).IsDeviceInRemoteControlMode() == false)
            {
                // If the response is not a valid response the device is not in in remote mode
                return DeviceOperationalStates.NotInRemoteMode;
            }
            if ((this as IFilmApplicatorDriver).RequiresInitialization())
            {
                // If we request the device state and it won't answer 
                // then we can assume that initialization is required
                return DeviceOperationalStates.RequiresInitialization;
            }
            // Passing null suppresses status-line output. A lifter query with no valid answer
            // returns null, and null does not equal Undefined, so that case falls through to
            // FullyOperational.
            LifterPostion? testResult = GetMainBoardLifterPosition(null);
            if (testResult == LifterPostion.Undefined)
            {
                // If the lifter position is undefined we can assume
                // that some parts are removed and the device is not operational
                return DeviceOperationalStates.NotOperational;

            }
            return DeviceOperationalStates.FullyOperational;
        }

        /// <summary>
        /// Each call first requires OperationalState(false) to be FullyOperational, which costs a
        /// status query and a lifter query; otherwise the NotOperational instruction is set and
        /// ErrorNotOperational returned without touching _runStage. FirstAction restarts at step 0
        /// and NextAction runs the step numbered by _runStage, and both advance _runStage by one
        /// whatever the step returned. Example: FirstAction runs step 0 and leaves 1, seven
        /// NextAction calls run steps 1 to 7, and an eighth reaches RunNext with 8 and gets
        /// ErrorStopRun.
        /// </summary>
        public RunResult Run(RunStage stage)
        {
            RunResult result = RunResult.ErrorStopRun;

            ClearState();

            if ((this as IFilmApplicatorDriver).OperationalState(false) == DeviceOperationalStates.FullyOperational)
            {
                switch (stage)
                {
                    case RunStage.FirstAction:
                        _runStage = 0;
                        result  = RunFirst();
                        _runStage++;
                        break;
                    case RunStage.NextAction:
                        // With _runStage still 0 no FirstAction has run since the last reset, so
                        // NextAction does nothing and returns ErrorStopRun.
                        if (_runStage > 0)
                        {
                            result = RunNext();
                            _runStage++;
                        }
                        break;
                    case RunStage.RunIsComplete:
                        _runStage = 0;
                        break;
                }
            }
            else
            {
                SetInstructionText("NotOperational");
                result = RunResult.ErrorNotOperational;
            }
            DumpLog();
            return result;
        }

        /// <summary>
        /// The difference is computed as long? so a target below a large uint position gives a
        /// negative value rather than wrapping. Example: at 100000 µm with target 50000 the
        /// difference is -50000, direction is false and the right-to-left jog speed is chosen. If
        /// the position cannot be read the difference is null, the comparison is false, and the
        /// left-to-right speed is used with direction false. direction reaches the device only when
        /// manually is true.
        /// </summary>
        public IFilmApplicatorCommandResult JogToPosition(int absolutePositionMuMeter, bool manually = false)
        {
            uint? currentPosition = this.GetMainBoardPosition();
            bool direction = ((long)absolutePositionMuMeter - currentPosition) > 0;
            int speed = currentPosition == null ? this._settings.RunSettings.JogSpeedLeftToRightMuMeterPerSecond : direction ? this._settings.RunSettings.JogSpeedLeftToRightMuMeterPerSecond : this._settings.RunSettings.JogSpeedRightToLeftMuMeterPerSecond;

            return MoveToPosition(absolutePositionMuMeter, speed, manually, direction);
        }

        /// <summary>
        /// Always moves at the configured run speed with the absolute-position command, since
        /// MoveToPosition defaults to non-manual mode.
        /// </summary>
        public IFilmApplicatorCommandResult RunToPosition(int absolutePositionMuMeter)
        {
            return MoveToPosition(absolutePositionMuMeter, this.Settings.RunSettings.RunSpeedMuMeterPerSecond);
        }

        public override void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Sends the new state as a one-byte set request to the main board. After a special
        /// response whose decoded answer is OK it reads the clamp back, and the command counts as
        /// failed when that read returns nothing or a different state; a non-OK answer passes its
        /// description through as the reason.
        /// </summary>
        public IFilmApplicatorCommandResult SetClampState(ClampStates newState)
        {
            List<byte> payload = new List<byte>();
            // The enum value is cast to a single byte, so only states in the range 0 to 255 are
            // sent intact.
            payload.Add((byte)newState);

            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = 0x0300,
                PayloadData = payload.ToArray()
            };
            CommandResponsePacket response = SendRequest(request);
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = string.Format("Set clamp {0}.", newState) };

            if (response != null && response.PacketType == ResponsePacketTypes.SetAFAValueResponse)
            {
                result.ReasonForFailure = "The device returned an unexpected response";
            }
            else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
            {
                SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                if (answer.IsOk)
                {
                    // Reading back catches a device that acknowledged the command but did not
                    // change its clamp.
                    ClampStates? retrieve = GetMainBoardClamp();
                    if (!retrieve.HasValue || retrieve != newState)
                    {
                        result.ReasonForFailure = string.Format("The device was not able to set the Clamp to {0}", newState);
                    }
                }
                else
                {
                    result.ReasonForFailure = answer.Description;
                }
            }
            else
            {
                result.ReasonForFailure = "The device returned no response";
            }
            return result;
        }

        /// <summary>
        /// Same pattern as SetClampState for the vacuum pump: one-byte state, set request, then a
        /// read-back through GetMainBoardVacuumpump that must return exactly the requested state.
        /// </summary>
        public IFilmApplicatorCommandResult SetVacuumPumpState(OperationalStates newState)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)newState);

            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = 0x0301,
                PayloadData = payload.ToArray()
            };
            CommandResponsePacket response = SendRequest(request);
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = string.Format("Set vacuum pump {0}.", newState) };

            if (response != null && response.PacketType == ResponsePacketTypes.SetAFAValueResponse)
            {
                result.ReasonForFailure = "The device returned an unexpected response";
            }
            else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
            {
                SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                if (answer.IsOk)
                {
                    OperationalStates? retrieve = GetMainBoardVacuumpump();
                    // A null read and a mismatching read are treated alike, so an unreadable pump
                    // state after an OK answer still fails the command.
                    if (!retrieve.HasValue || retrieve != newState)
                    {
                        result.ReasonForFailure = string.Format("The device was not able to set the Vacuume pump to {0}", newState);
                    }
                }
                else
                {
                    result.ReasonForFailure = answer.Description;
                }
            }
            else
            {
                result.ReasonForFailure = "The device returned no response";
            }
            return result;
        }

        /// <summary>
        /// Same pattern again for the vacuum valve; RunStageSwitchVacuum calls this before
        /// SetVacuumPumpState and needs both to succeed.
        /// </summary>
        public IFilmApplicatorCommandResult SetVacuumValveState(OperationalStates newState)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)newState);

            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = 0x0302,
                PayloadData = payload.ToArray()
            };
            CommandResponsePacket response = SendRequest(request);
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = string.Format("Set vacuum valve {0}.", newState) };

            if (response != null && response.PacketType == ResponsePacketTypes.SetAFAValueResponse)
            {
                result.ReasonForFailure = "The device returned an unexpected response";
            }
            else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
            {
                SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                if (answer.IsOk)
                {
                    OperationalStates? retrieve = GetMainBoardVacuumvalve();
                    if (!retrieve.HasValue || retrieve != newState)
                    {
                        result.ReasonForFailure = string.Format("The device was not able to set the Vacuume valve to {0}", newState);
                    }
                }
                else
                {
                    result.ReasonForFailure = answer.Description;
                }
            }
            else
            {
                result.ReasonForFailure = "The device returned no response";
            }
            return result;
        }

        /// <summary>
        /// The temperature goes to the heated bed conversation as a four-byte int in tenths of a
        /// degree. After an OK answer success only requires that the probe temperature can be read;
        /// the value read is not compared with the requested one.
        /// </summary>
        public IFilmApplicatorCommandResult SetHeatedBedTemperature(double newTemperatureCelcius)
        {
            List<byte> payload = new List<byte>();
            // Scaling by 10 and rounding away from zero: 37.25 becomes 372.5 and then 373, while
            // 37.24 becomes 372.4 and then 372.
            payload.AddRange(BitConverter.GetBytes((int)Math.Round((newTemperatureCelcius * 10), 0, MidpointRounding.AwayFromZero)));

            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.HeatedBedOption, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = 0x0300,
                PayloadData = payload.ToArray()
            };
            CommandResponsePacket response = SendRequest(request);
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = string.Format("Set heated bed temperature to {0} degree Celcius.", newTemperatureCelcius) };

            if (response != null && response.PacketType == ResponsePacketTypes.SetAFAValueResponse)
            {
                result.ReasonForFailure = "The device returned an unexpected response";
            }
            else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
            {
                SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                if (answer.IsOk)
                {
                    // Any readable temperature is accepted here, including one far from the
                    // target.
                    double? retrieve = GetHeatedBedProbeTemperature();
                    if (!retrieve.HasValue)
                    {
                        result.ReasonForFailure = string.Format("The device was not able to set the Heated bed temperature to {0}", newTemperatureCelcius);
                    }
                }
                else
                {
                    result.ReasonForFailure = answer.Description;
                }
            }
            else
            {
                result.ReasonForFailure = "The device returned no response";
            }
            return result;
        }

        #endregion

        #region Methods


        /// <summary>
        /// With auto-detection each serial port is tried up to ConnectionTrials times through
        /// DoInit; otherwise DoInit runs once on the configured port. The search stops at the first
        /// port whose device answers as OK or HardwareInitRequired, and the result of the last
        /// attempt is returned. With no ports listed the result stays Error.
        /// </summary>
        protected override InitResult Initialize()
        {
            InitResult result = InitResult.Error;

            _logEntries.Add(new LogInfoEntry("INIT", "INIT", "Start initializing"));
            ClearState();

            if (this._settings.ConnectionSettings.AutoDetectPort)
            {
                foreach (SerialPortDescription port in SerialPorts.Ports)
                {
                    for (int retry = 0; retry < this._settings.ConnectionSettings.ConnectionTrials; retry++)
                    {
                        // Rewritten on every attempt, so after the loop the setting holds the last
                        // port tried, which is the found port when the search succeeded.
                        this._settings.ConnectionSettings.ConnectionDeviceid = port.Number.ToString();
                        result = DoInit();
                        // OK, HardwareInitRequired and Error end the retries on this port;
                        // DeviceNotFound and HardwareNotInExternalMode are retried until
                        // ConnectionTrials attempts are used.
                        if (result == InitResult.OK ||
                            result == InitResult.HardwareInitRequired ||
                            result == InitResult.Error)
                        {
                            break;
                        }                      
                    }
                    // An Error only ends this port's retries; the search then moves on to the next
                    // port.
                    if (result == InitResult.OK)
                    {
                        break;
                    }
                    if (result == InitResult.HardwareInitRequired)
                    {
                        break;
                    }

                }
            }
            else
            {
                result = DoInit();
            }
            DumpLog();
            return result;
        }



        protected void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// The base name has to match an embedded resource in this assembly. ResourceManager
        /// resolves it lazily, so a wrong name surfaces only when a message is first looked up.
        /// </summary>
        private void LoadMessages()
        {
            System.Reflection.Assembly thisAssembly = this.GetType().Assembly;
            _messageManager = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Messages", thisAssembly);
        }

        /// <summary>
        /// Connects if needed, asks the main board for its hardware status and maps the answer: no
        /// answer gives DeviceNotFound with the connection dropped, a status word gives OK or
        /// HardwareInitRequired, a special response with a nonzero error gives DeviceNotFound, any
        /// other packet gives HardwareNotInExternalMode, and an exception gives Error. Device
        /// information is read for every device that answers.
        /// </summary>
        private InitResult DoInit()
        {
            try
            {
                // Connects only when there is no live connection, so repeated attempts on the same
                // port reuse an open link. A failed connect is only logged, and processing
                // continues to the Connected check.
                if (this._myCom == null || !this._myCom.Connected)
                {
                    IFilmApplicatorCommandResult connectToDevice = ((IFilmApplicatorDriver)this).Connect();
                    if (!connectToDevice.Succeeded)
                    {
                        _logEntries.Add(new LogErrorEntry("INIT", "CONNECT", connectToDevice.ReasonForFailure));
                    }
                }
                if (this._myCom.Connected)
                {
                    _logEntries.Add(new LogVerboseEntry("INIT", "STATUS", "0x00"));
                    // Up to three status requests, each with up to three write attempts inside
                    // SendRequest.
                    CommandResponsePacket response = GetHardwareStatusResponse(ConversationIds.MainBoard);

                    if (response == null)
                    {
                        // Closing and clearing the connection makes the next attempt build a new
                        // connection device for whatever port is then configured.
                        this._myCom.Disconnect();
                        this._myCom = null;
                        return InitResult.DeviceNotFound;
                    }
                    // Runs before the answer is interpreted, so SerialNumber, Firmware and Name
                    // are filled for any answering device, even one that ends up reported as not
                    // initialized or in error.
                    GetDeviceInformation();

                    if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                    {
                        // The decoded error is kept in _lastErrorID and _lastError; a nonzero
                        // value then yields DeviceNotFound, while an error value of zero falls
                        // through to the final Error.
                        SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                        _lastErrorID = (ushort)answer.ErrorValue;
                        _lastError = answer.Description;
                    }
                    else
                    {
                        // If we get a status response we can assume that the device is in remote mode
                        if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                        {
                            // The first four payload bytes hold the status flags; the same
                            // not-initialized test as in RequiresInitialization decides between
                            // HardwareInitRequired and OK.
                            MainBoardHardwareStatus status = (MainBoardHardwareStatus)System.BitConverter.ToUInt32(response.PayloadData, 0);
                            if ((status | MainBoardHardwareStatus.DeviceNotInitialized) == status)
                            {
                                return InitResult.HardwareInitRequired;
                            }
                            return InitResult.OK;
                        }

                        // Any packet type other than a status answer or a special response is
                        // reported as the device not being in externally controlled mode, with
                        // error id 99 stored for the caller.
                        _lastErrorID = 99;
                        _lastError = "The device is not in \"Externally Controlled\" mode.";

                        return InitResult.HardwareNotInExternalMode;
                    }

                    if (_lastErrorID > 0)
                    {
                        return InitResult.DeviceNotFound;
                    }
                }
            }
            catch (Exception e)
            {
                // Sets the localized error text and logs the exception before closing the
                // connection, so the log keeps the cause even though only Error is returned.
                SetErrorText("NotConnectedException");
                LogException("INIT", "SETTINGS", "Init failed", e);

                this._myCom.Disconnect();
                return InitResult.Error;
            }
            return InitResult.Error;
        }

        /// <summary>
        /// Sends one ReadDeviceInfoRequest for each pair of conversation id and DeviceInfoCommands
        /// value, so with C conversations and K commands there are C×K requests, each with up to
        /// three write attempts. Every answer is logged, and only main board values are stored on
        /// the driver.
        /// </summary>
        private void GetDeviceInformation()
        {

            // Send first a dummy command. This is just to flush the buffer
            CreateNoise(100, 1250, 300);
            Array allCommands =
                Enum.GetValues(typeof(DeviceInfoCommands));
            foreach (ConversationIds conversationId in
                Enum.GetValues(typeof(ConversationIds)))
            {
                foreach (DeviceInfoCommands deviceInfoCommand in allCommands)
                {
                    GetDeviceInfo(conversationId, deviceInfoCommand);
                }
            }
        }

        /// <summary>
        /// Decodes one device-info answer by command. A missing answer is logged only for the
        /// DeviceType command, so a conversation that does not answer yields one log line rather
        /// than one per command. Special responses and invalid packets are logged and otherwise
        /// ignored.
        /// </summary>
        private void GetDeviceInfo(ConversationIds conversationId, DeviceInfoCommands command)
        {
            CommandRequestPacket request = new CommandRequestPacket(conversationId, RequestPacketTypes.ReadDeviceInfoRequest)
            {
                CommandId = (ushort)command
            };

            CommandResponsePacket response = SendRequest(request);
            if (response == null)
            {
                if (command == DeviceInfoCommands.DeviceType)
                {
                    _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("Unable to retrieve data from device for Conversation {0}.", conversationId)));
                }

                return;
            }
            // Validity is checked before the packet type; an invalid packet is logged with its
            // payload text and nothing is stored.
            if (response.ResponseIsValid)
            {
                if (response.PacketType == ResponsePacketTypes.ReadDeviceInfoResponse)
                {
                    switch (command)
                    {
                        case DeviceInfoCommands.SerialNumber:
                            // First four payload bytes as an unsigned integer, written in decimal.
                            string serialNumber = System.BitConverter.ToUInt32(response.PayloadData, 0).ToString();
                            if (conversationId == ConversationIds.MainBoard)
                            {
                                this.SerialNumber = serialNumber;
                            }
                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} SerialNumber={1}", conversationId, serialNumber)));
                            break;
                        case DeviceInfoCommands.FirmwareVersion:
                            // Bytes 3, 2 and 1 are the version parts and a nonzero byte 0 appends
                            // ".Beta"; payload {1, 4, 2, 1} becomes "1.2.4.Beta", and {0, 0, 5, 2}
                            // becomes "2.5.0".
                            string firmwareVersion = string.Format("{0}.{1}.{2}{3}", response.PayloadData[3], response.PayloadData[2], response.PayloadData[1], Convert.ToBoolean(response.PayloadData[0]) ? ".Beta" : string.Empty);
                            if (conversationId == ConversationIds.MainBoard)
                            {
                                this.Firmware = firmwareVersion;
                            }

                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} Firmware={1}", conversationId, firmwareVersion)));
                            break;
                        case DeviceInfoCommands.HardwareVersion:
                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} HardwareVersion={1}.{2}.{3}{4}", conversationId, response.PayloadData[3], response.PayloadData[2], response.PayloadData[1], Convert.ToBoolean(response.PayloadData[0]) ? ".Beta" : string.Empty)));
                            break;
                        case DeviceInfoCommands.Name:
                            // The whole payload is read as ASCII, so any padding bytes the device
                            // sends stay in the name.
                            string name = new ASCIIEncoding().GetString(response.PayloadData);
                            if (conversationId == ConversationIds.MainBoard)
                            {
                                this.Name = name;
                            }

                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} Name={1}", conversationId, name)));
                            break;
                        case DeviceInfoCommands.Manufacturer:
                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} Manufacturer={1}", conversationId, new ASCIIEncoding().GetString(response.PayloadData))));
                            break;
                        case DeviceInfoCommands.ManufacturedDate:
                            // The value counts seconds from the Unix epoch; 86400 gives one day
                            // after it. A uint cannot exceed about 136 years of seconds, so
                            // AddSeconds stays within the DateTime range.
                            uint manufacturedSince1970 = System.BitConverter.ToUInt32(response.PayloadData, 0);
                            DateTime manufacturedEpoch = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(manufacturedSince1970);
                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} ManufacturedDate={1}", conversationId, manufacturedEpoch.ToShortDateString())));
                            break;
                        case DeviceInfoCommands.DeviceType:
                            // Only the first two payload bytes are used for the device type.
                            DeviceTypes deviceType = (DeviceTypes)System.BitConverter.ToUInt16(response.PayloadData, 0);
                            _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("{0} DeviceType={1}", conversationId, deviceType)));
                            break;
                    }
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("Error while retrieving {0} error: {1}-{2}", command, answer.ErrorValue, answer.Description)));
                }
            }
            else
            {
                _logEntries.Add(new LogInfoEntry("INIT", "GetDeviceInformation", string.Format("Invalid response for {0}, payload: {1}", command, response.PayloadAsString)));
            }
        }

        /// <summary>
        /// Payload layout is two bytes of error value followed by two bytes of a command-related
        /// value; BitConverter needs at least four bytes and throws otherwise. ErrorValue keeps the
        /// raw code cast to the enum, so codes without a case still carry their number, while the
        /// description falls back to the default text. Codes 6, 7, 8 and 10 put the second value
        /// into their description.
        /// </summary>
        private SpecialResultInfo InterpreteSpecialResponse(byte[] payload)
        {
            ushort errorValue = System.BitConverter.ToUInt16(payload, 0);
            ushort commandValue = System.BitConverter.ToUInt16(payload, 2);

            SpecialResultInfo answer = new SpecialResultInfo
            {
                ErrorValue = (SpecialResponseErrorValues)errorValue
            };
            switch (errorValue)
            {
                case 0x0000:
                    // Error value zero yields an empty description.
                    answer.Description = string.Empty;
                    break;

                case 0x0001:
                    answer.Description = "Unknown Error.";
                    break;

                case 0x0002:
                    answer.Description = "An invalid CheckSum was detected by the device.";
                    break;

                case 0x0003:
                    answer.Description = "The command was out of sequence.";
                    break;

                case 0x0004:
                    answer.Description = "The command was unexpected.";
                    break;

                case 0x0005:
                    answer.Description = "The command cannot be processed as the device is busy.";
                    break;

                case 0x0006:
                    answer.Description = "Command " + commandValue.ToString("0x0000") + " is not supported by this device";
                    break;

                case 0x0007:
                    answer.Description = "Command enumeration " + commandValue.ToString("0x0000") + " is not supported by this device.";
                    break;

                case 0x0008:
                    answer.Description = string.Format("Batch {0} is not available.", commandValue);
                    break;

                case 0x0009:
                    answer.Description = "Data is out of range.";
                    break;

                case 0x000A:
                    answer.Description = string.Format("Command mode {0} is not supported by this device.", commandValue);
                    break;

                default:
                    answer.Description = string.Format("An unknown errorValue of {0} was returned by the device.", errorValue);
                    break;
            }
            return answer;
        }

        /// <summary>
        /// Serializes the request once, then writes and reads up to three times and returns the
        /// first non-null read parsed into a packet, or null after three empty reads. The packet
        /// type and validity are not checked here, so every caller inspects PacketType and
        /// ResponseIsValid itself. _myCom must be set and connected before calling.
        /// </summary>
        private CommandResponsePacket SendRequest(CommandRequestPacket commandRequest)
        {
            byte[] requestBytes = commandRequest.RequestBytes();
            CommandResponsePacket response = null;
            for (int retry = 0; retry < 3; retry++)
            {
                _myCom.WriteDataBinary(requestBytes);
                byte[] responseBytes = _myCom.ReadDataBinary();
                if (responseBytes != null)
                {
                    response = new CommandResponsePacket(responseBytes);
                    break;
                }
            }

            return response;
        }

        #region Initialize stages

        /// <summary>
        /// If the device already reports itself initialized, returns HardwareIsBusy without showing
        /// an instruction. Otherwise it shows the clear-for-init instruction with the standard
        /// picture and returns SettingsAreRequired; the hardware command itself is sent only by
        /// InitializeNext on the following call.
        /// </summary>
        private HardwareInitializeResult InitializeFirst()
        {
            if (!(this as IFilmApplicatorDriver).RequiresInitialization())
            {
                return HardwareInitializeResult.HardwareIsBusy;
            }
            // If required setup Instructions first 
            _initialisationStage = (int)InitStage.HardwareIsBusy;

            SetInstructionText("ClearForHardwareInit");
            _lastInstructionPictureID = this._basePictureID + 2;
            _lastInstructionPicture = pictureName;
            _lastInstructionShowOnly = false;

            return HardwareInitializeResult.SettingsAreRequired;
        }

        /// <summary>
        /// Starts hardware initialization on the main board with set command id 2 and a single zero
        /// byte, decodes any special response, and then polls the same command id for progress
        /// through WaitForIntializeToComplete.
        /// </summary>
        private HardwareInitializeResult InitializeNext()
        {
            HardwareInitializeResult result = HardwareInitializeResult.ErrorTryAgain;

            _logEntries.Add(new LogInfoEntry("INIT", "INIT", "Start Hardware initializing"));

            if (this._myCom.Connected)
            {
                CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
                {
                    CommandId = 2,
                    PayloadData = new byte[1]
                };
                CommandResponsePacket response = SendRequest(request);
                if (response == null)
                {
                    result = HardwareInitializeResult.ErrorTryAgain;
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);

                    // A busy device is reported as HardwareIsBusy rather than as an error.
                    if (answer.ErrorValue == SpecialResponseErrorValues.DeviceBusy)
                    {
                        result = HardwareInitializeResult.HardwareIsBusy;
                    }
                    else if (!answer.IsOk)
                    {
                        result = HardwareInitializeResult.ErrorTryAgain;
                    }
                    else
                    {
                        result = HardwareInitializeResult.InitDone;
                    }
                }

                result = WaitForIntializeToComplete();
            }
            return result;
        }
        #endregion

        #region Status Handlers
        /// <summary>
        /// Copies each conversation's status lines into the log tagged with the conversation name
        /// and then flushes. StatusLines needs an entry for every ConversationIds value, indexed by
        /// its byte value.
        /// </summary>
        private void DumpCurrentState(FilmApplicatorStatus result)
        {
            foreach (ConversationIds conversationId in
                Enum.GetValues(typeof(ConversationIds)))
            {
                _logEntries.AddRange(result.StatusLines[(byte)conversationId].Select(statusLine => new LogInfoEntry("STATUS", conversationId.ToString(), statusLine)));
            }

            DumpLog();
        }

        /// <summary>
        /// An outer loop of three on top of SendRequest's three, so a silent device costs up to
        /// nine write and read cycles. The first answer of any packet type is returned; callers
        /// check PacketType and length.
        /// </summary>
        private CommandResponsePacket GetHardwareStatusResponse(ConversationIds conversationId)
        {
            int retryCounter = 0;
            while (retryCounter < 3)
            {
                retryCounter++;
                CommandRequestPacket request = new CommandRequestPacket(conversationId, RequestPacketTypes.GetAFAValueRequest)
                {
                    CommandId = (ushort)MainBoardCommands.GetHardwareStatus
                };

                CommandResponsePacket response = SendRequest(request);
                if (response != null)
                {
                    return response;
                }
            }
            return null;
        }

        /// <summary>
        /// Same double retry as GetHardwareStatusResponse, for the main board position command.
        /// </summary>
        private CommandResponsePacket GetMainboardPositionResponse()
        {
            int retryCounter = 0;
            while (retryCounter < 3)
            {
                retryCounter++;
                CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
                {
                    CommandId = (ushort)MainBoardCommands.GetPosition
                };

                CommandResponsePacket response = SendRequest(request);
                if (response != null)
                {
                    return response;
                }
            }
            return null;
        }


        #region Getters
        /// <summary>
        /// Decodes the four-byte status word flag by flag: each flag found adds a line and is then
        /// cleared with XOR, so whatever is left afterwards has bits no listed flag covers.
        /// Example: a word with the emergency flag plus one undefined bit adds an emergency line
        /// and then an unknown-status line carrying the leftover value.
        /// </summary>
        private void GetMainBoardHardwareStatus(FilmApplicatorStatus result)
        {
            CommandResponsePacket hsResponse = GetHardwareStatusResponse(ConversationIds.MainBoard);
            if (hsResponse != null && hsResponse.ResponseIsValid)
            {
                if (hsResponse.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    MainBoardHardwareStatus statusCommand = (MainBoardHardwareStatus)System.BitConverter.ToUInt32(hsResponse.PayloadData, 0);
                    if ((statusCommand | MainBoardHardwareStatus.Ok) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Status is Ok.");
                        statusCommand ^= MainBoardHardwareStatus.Ok;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.EmergencyButtonActivated) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Emergency button is active.");
                        statusCommand ^= MainBoardHardwareStatus.EmergencyButtonActivated;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.DeviceNotInitialized) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Device is not initialized.");
                        statusCommand ^= MainBoardHardwareStatus.DeviceNotInitialized;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.NewAddOnDetected) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("New Add-on detected.");
                        statusCommand ^= MainBoardHardwareStatus.NewAddOnDetected;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.MotorCarrierBlocked) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Motor carrier is blocked.");
                        statusCommand ^= MainBoardHardwareStatus.MotorCarrierBlocked;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.MotorClampBlocked) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Motor clamp is blocked.");
                        statusCommand ^= MainBoardHardwareStatus.MotorClampBlocked;
                    }
                    if ((statusCommand | MainBoardHardwareStatus.PaperLengthSensorChangedPosition) == statusCommand)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add("Paper length sensor has changed position.");
                        statusCommand ^= MainBoardHardwareStatus.PaperLengthSensorChangedPosition;
                    }

                    // A nonzero remainder is reported as its raw number, so new or unexpected
                    // flags are still visible in the status.
                    if (statusCommand != (MainBoardHardwareStatus)0)
                    {
                        result.StatusLines[(byte)ConversationIds.MainBoard].Add(string.Format("Unkown hardware status: {0}", (uint)statusCommand));
                    }
                }
                else if (hsResponse.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(hsResponse.PayloadData);
                    result.StatusLines[(byte)ConversationIds.MainBoard].Add(string.Format("Error when retrieving hardware status: {0}-{1}", answer.ErrorValue, answer.Description));
                }
                else
                {
                    result.StatusLines[(byte)ConversationIds.MainBoard].Add("Hardware status could not be retrieved - Unexpected response");
                }
            }
            else
            {
                result.StatusLines[(byte)ConversationIds.MainBoard].Add("Hardware status could not be retrieved - No or invalid response");
            }
        }

        /// <summary>
        /// One request without the outer retry used for the hardware status. Returns null when no
        /// value was read; a status line is always built but only stored when a status object is
        /// passed in.
        /// </summary>
        private bool? GetMainBoardMovement(FilmApplicatorStatus statusLines = null)
        {
            bool? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.GetIsMoving
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    // BitConverter.ToBoolean reads byte 0, and any nonzero value counts as moving.
                    result = System.BitConverter.ToBoolean(response.PayloadData, 0);
                    statusLine = "Device is " + (result.Value ? string.Empty : "not ") + "moving";
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving movement state: {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve moving state - Unexpected response";
                }
            }
            else
            {
                statusLine = "Unable to retrieve moving state - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }

        /// <summary>
        /// Reads the carriage position as a four-byte unsigned value in micrometres. JogToPosition
        /// uses it to choose a direction and MoveToPosition uses it to confirm the target was
        /// reached.
        /// </summary>
        private uint? GetMainBoardPosition(FilmApplicatorStatus statusLines = null)
        {
            uint? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.GetPosition
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    result = System.BitConverter.ToUInt32(response.PayloadData, 0);
                    // Micrometres divided by 1000.0 for display: 123450 is shown as "Position is
                    // 123.45 mm".
                    statusLine = string.Format("Position is {0} mm", result / 1000.0);
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving position  {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve position - Unexpected response";
                }
            }
            else
            {
                statusLine = "Unable to retrieve position - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }

            return result;
        }

        /// <summary>
        /// Reads the clamp state with a get request that uses the MainBoardCommands.SetClamp id;
        /// SetClampState compares the result with the state it just sent.
        /// </summary>
        private ClampStates? GetMainBoardClamp(FilmApplicatorStatus statusLines = null)
        {
            ClampStates? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.SetClamp
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    // Only the first payload byte is cast to ClampStates; a byte with no matching
                    // member still becomes a value and is printed as its number.
                    result = (ClampStates)response.PayloadData[0];
                    statusLine = string.Format("Clamp is {0}.", result);
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving clamp state {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve clamp state - Unexpected response";
                }
            }
            else
            {
                statusLine = "Unable to retrieve clamp state - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }

        /// <summary>
        /// Reads the vacuum pump state with a get request using the MainBoardCommands.SetVacuumPump
        /// id; SetVacuumPumpState uses the result for its read-back check.
        /// </summary>
        private OperationalStates? GetMainBoardVacuumpump(FilmApplicatorStatus statusLines = null)
        {
            OperationalStates? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.SetVacuumPump
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    result = (OperationalStates)response.PayloadData[0];
                    statusLine = string.Format("Vacuum pump is {0}.", result);
                }
                else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving vacuum pump state {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve vacuum pump state - Unexpected response";
                }
            }
            else
            {
                statusLine = "Unable to retrieve vacuum pump state - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }

        /// <summary>
        /// Reads the vacuum valve state with a get request using the
        /// MainBoardCommands.SetVacuumValve id; the first payload byte is cast to
        /// OperationalStates.
        /// </summary>
        private OperationalStates? GetMainBoardVacuumvalve(FilmApplicatorStatus statusLines = null)
        {
            OperationalStates? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.SetVacuumValve
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response != null && response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    result = (OperationalStates)response.PayloadData[0];
                    statusLine = string.Format("Vacuum valve is {0}.", result);
                }
                else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving vacuum valve state {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve vacuum valve state - Unexpected response";
                }
            }
            else
            {
                statusLine = "Unable to retrieve vacuum valve state - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }

        /// <summary>
        /// Reads the lifter position from the first payload byte. OperationalState treats Undefined
        /// as not operational, and a null result (no valid answer) is not treated as Undefined.
        /// </summary>
        private LifterPostion? GetMainBoardLifterPosition(FilmApplicatorStatus statusLines = null)
        {
            LifterPostion? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)MainBoardCommands.GetLifterPosition
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response != null && response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    result = (LifterPostion)response.PayloadData[0];
                    statusLine = string.Format("Lifter position is {0}.", result);
                }
                else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving lifter position {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Unable to retrieve lifter position - Unexpected response.";
                }
            }
            else
            {
                statusLine = "Unable to retrieve lifter position - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }

        /// <summary>
        /// Up to three attempts on the heated bed conversation with the hardware status command id.
        /// A fully decoded status ends the loop, a status with unknown bits or a special response
        /// adds its line and returns, and an unexpected or missing answer adds a line and retries,
        /// so a silent option leaves up to three failure lines.
        /// </summary>
        private void GetHeatedBedHardwareStatus(FilmApplicatorStatus result)
        {
            int retryCounter = 0;
            while (retryCounter < 3)
            {
                retryCounter++;
                CommandRequestPacket request = new CommandRequestPacket(ConversationIds.HeatedBedOption, RequestPacketTypes.GetAFAValueRequest)
                {
                    CommandId = (ushort)MainBoardCommands.GetHardwareStatus
                };

                CommandResponsePacket response = SendRequest(request);
                if (response != null && response.ResponseIsValid)
                {
                    if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                    {
                        HeatedBedOptionHardwareStatus hsStatus = (HeatedBedOptionHardwareStatus)System.BitConverter.ToUInt32(response.PayloadData, 0);
                        // Same decode as the main board status: each flag found adds a line and is
                        // cleared with XOR.
                        if ((hsStatus | HeatedBedOptionHardwareStatus.Ok) == hsStatus)
                        {
                            result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Status is Ok.");
                            hsStatus ^= HeatedBedOptionHardwareStatus.Ok;
                        }
                        if ((hsStatus | HeatedBedOptionHardwareStatus.SensorDisconnected) == hsStatus)
                        {
                            result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Sensor is disconnected.");
                            hsStatus ^= HeatedBedOptionHardwareStatus.SensorDisconnected;
                        }
                        if ((hsStatus | HeatedBedOptionHardwareStatus.DeviceNotInitialized) == hsStatus)
                        {
                            result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Device is not initialized.");
                            hsStatus ^= HeatedBedOptionHardwareStatus.DeviceNotInitialized;
                        }
                        if ((hsStatus | HeatedBedOptionHardwareStatus.Overheated) == hsStatus)
                        {
                            result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Overheated.");
                            hsStatus ^= HeatedBedOptionHardwareStatus.Overheated;
                        }

                        // Nothing left after clearing the known flags means the status was fully
                        // decoded and no further attempt is needed.
                        if (hsStatus == 0)
                        {
                            break;
                        }

                        result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add(string.Format("Unkown hardware status: {0}", (uint)hsStatus));
                        return;
                    }
                    else if (response.PacketType == ResponsePacketTypes.SpecialResponse)
                    {
                        SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                        result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add(string.Format("Error when retrieving hardware status: {0}-{1}", answer.ErrorValue, answer.Description));
                        return;
                    }
                    else
                    {
                        result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Hardware status could not be retrieved - Unexpected response");
                    }
                }
                else
                {
                    result.StatusLines[(byte)ConversationIds.HeatedBedOption].Add("Hardware status could not be retrieved - No or invalid response");
                }
            }
        }

        /// <summary>
        /// Single request to the heated bed conversation for the probe temperature.
        /// SetHeatedBedTemperature only checks that this returns a value.
        /// </summary>
        private double? GetHeatedBedProbeTemperature(FilmApplicatorStatus statusLines = null)
        {
            double? result = null;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.HeatedBedOption, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = (ushort)HeatedBedOptionCommands.GetProbeTemperature
            };

            CommandResponsePacket response = SendRequest(request);
            string statusLine = string.Empty;
            if (response != null && response.ResponseIsValid)
            {
                if (response != null && response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    // An unsigned 16-bit count of tenths of a degree: 373 becomes 37.3 and is
                    // printed as "37.30".
                    result = (double)System.BitConverter.ToUInt16(response.PayloadData, 0) / 10;
                    statusLine = string.Format("Probe temperature is {0:0.00} Celcius", result);
                }
                else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
                {
                    SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                    statusLine = string.Format("Error when retrieving probe temperature: {0}-{1}", answer.ErrorValue, answer.Description);
                }
                else
                {
                    statusLine = "Probe temperature could not be retrieved - Unexpected response";
                }
            }
            else
            {
                statusLine = "Probe temperature could not be retrieved - No or invalid response";
            }
            if (statusLines != null)
            {
                statusLines.StatusLines[(byte)ConversationIds.MainBoard].Add(statusLine);
            }
            return result;
        }
        #endregion

        #endregion Status Handlers



        #region Run Stages

        /// <summary>
        /// Refuses to start when the device reports it still needs initialization; otherwise runs
        /// step 0 directly, so the first instruction appears on the FirstAction call itself.
        /// </summary>
        private RunResult RunFirst()
        {
            if ((this as IFilmApplicatorDriver).RequiresInitialization())
            {
                return RunResult.ErrorNotOperational;
            }
            return RunNext();
        }

        /// <summary>
        /// Runs the single step numbered by _runStage: 0 place-chart instruction, 1 vacuum on, 2
        /// jog to start, 3 place-applicator instruction, 4 film application at run speed, 5
        /// optional remove-applicator instruction, 6 jog back to zero, 7 vacuum off. Any other
        /// number returns ErrorStopRun.
        /// </summary>
        private RunResult RunNext()
        {
            switch (_runStage)
            {
                case 0:
                    // The instruction key depends on whether vacuum is part of the run.
                    string runStageDescription = _settings.RunSettings.VacuumState == VacuumStates.Included ?
                        "PlaceTestChartWithVacuum" : "PlaceTestChart";
                    return RunStageSetInstruction(runStageDescription);
                case 1:
                    return RunStageSwitchVacuum(OperationalStates.ON );
                case 2:
                    return RunStageMoveAtJoggingSpeed(_settings.RunSettings.RunStartPositionMuMeter);
                case 3:
                    return RunStageSetInstruction("PlaceApplicator");
                case 4:
                    // Step 4 is the only one that reports FilmApplied, and only after the
                    // run-speed move succeeded; otherwise the move's error result is returned.
                    RunResult result = RunStageMoveAtRunSpeed(_settings.RunSettings.RunStopPositionMuMeter );
                    if (result != RunResult.ReadyForNextAction )
                    {
                        return result;
                    }
                    return RunResult.FilmApplied;
                case 5:
                    // With auto-return off the user is asked to remove the applicator before the
                    // return jog; with it on the step passes straight through.
                    if (_settings.RunSettings.AutoReturn == OperationalStates.OFF)
                    {
                        return RunStageSetInstruction("RemoveApplicator");
                    }
                    return RunResult.ReadyForNextAction;
                case 6:
                    // Returns the carriage to the minimum distance (0) at jog speed.
                    return RunStageMoveAtJoggingSpeed(Features.MinimumDistanceMuMeter);
                case 7:
                    // Step 7 reports Succeeded whatever the vacuum switch-off returns.
                    RunStageSwitchVacuum(OperationalStates.OFF);
                    return RunResult.Succeeded;
            }
            return RunResult.ErrorStopRun;
        }

        /// <summary>
        /// Only sets the instruction text and picture; the user acts between this call and the next
        /// NextAction, and the step always returns ReadyForNextAction.
        /// </summary>
        private RunResult RunStageSetInstruction(string runStageDescription)
        {
            SetInstructionText(runStageDescription);
            _lastInstructionPictureID = this._basePictureID + 2;
            _lastInstructionPicture = pictureName;
            _lastInstructionShowOnly = false;

            return RunResult.ReadyForNextAction;
        }

        private RunResult RunStageMoveAtRunSpeed(int stopPositionMuMeter)
        {
            if (!RunToPosition(stopPositionMuMeter).Succeeded)
            {
                return RunResult.ErrorMoveFailed;
            }
            return RunResult.ReadyForNextAction;
        }

        private RunResult RunStageMoveAtJoggingSpeed(int stopPositionMuMeter)
        {
            if (!JogToPosition(stopPositionMuMeter).Succeeded)
            {
                return RunResult.ErrorMoveFailed;
            }
            return RunResult.ReadyForNextAction;
        }

        /// <summary>
        /// With vacuum included the valve and then the pump are set to the requested state;
        /// otherwise both are forced OFF whatever was requested. Both commands are sent even when
        /// the first fails, and either failure gives ErrorValueNotSet.
        /// </summary>
        private RunResult RunStageSwitchVacuum(OperationalStates requestedState)
        {
            VacuumStates vacuumState = _settings.RunSettings.VacuumState;
            if (vacuumState == VacuumStates.Included)
            {
                IFilmApplicatorCommandResult commandResult1 =
                    SetVacuumValveState(requestedState);
                IFilmApplicatorCommandResult commandResult2 =
                    SetVacuumPumpState(requestedState);
                if (!commandResult1.Succeeded || !commandResult2.Succeeded)
                {
                    return RunResult.ErrorValueNotSet;
                }
            }
            else
            {
                IFilmApplicatorCommandResult commandResult1 =
                    SetVacuumValveState(OperationalStates.OFF);
                IFilmApplicatorCommandResult commandResult2 =
                    SetVacuumPumpState(OperationalStates.OFF);
                if (!commandResult1.Succeeded || !commandResult2.Succeeded)
                {
                    return RunResult.ErrorValueNotSet;
                }
            }
            return RunResult.ReadyForNextAction;
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Builds a five-byte payload: volume as one byte, then frequency and duration as two-byte
        /// unsigned values, so the defaults used here give 100 %, 1250 and 300 ms. Values above the
        /// byte or ushort range are truncated by the casts. The reply is read but not evaluated.
        /// </summary>
        private void CreateNoise(int volumePercentage, int frequency, int milliseconds)
        {
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = 4
            };
            List<byte> payload = new List<byte>();
            payload.Add((byte)volumePercentage);
            payload.AddRange(BitConverter.GetBytes((ushort)frequency));
            payload.AddRange(BitConverter.GetBytes((ushort)milliseconds));
            request.PayloadData = payload.ToArray();

            CommandResponsePacket response = SendRequest(request);
        }

        /// <summary>
        /// The payload is four bytes of speed followed either by four bytes of absolute position
        /// or, in manual mode, by one byte of direction, since BitConverter.GetBytes(bool) yields a
        /// single byte. After an OK special response it waits for the move to finish, reads the
        /// position and fails unless it equals the target exactly. Example: speed 20000 with target
        /// 150000 in normal mode gives an eight-byte payload.
        /// </summary>
        private IFilmApplicatorCommandResult MoveToPosition(int absolutePositionMuMeter, int speedMuMeterPerSecond, bool manually = false, bool leftToRight = true)
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(BitConverter.GetBytes(speedMuMeterPerSecond));

            if (manually)
            {
                payload.AddRange(BitConverter.GetBytes(leftToRight));
            }
            else
            {
                payload.AddRange(BitConverter.GetBytes(absolutePositionMuMeter));
            }

            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.SetAFAValueRequest)
            {
                CommandId = manually ? (ushort)MainBoardCommands.MoveManual : (ushort)MainBoardCommands.MoveToBySpeed,
                PayloadData = payload.ToArray()
            };
            CommandResponsePacket response = SendRequest(request);
            FilmApplicatorCommandResult result = new FilmApplicatorCommandResult { Command = string.Format("Move To Position {0} micro meter.", absolutePositionMuMeter) };

            if (response != null && response.PacketType == ResponsePacketTypes.SetAFAValueResponse)
            {
                result.ReasonForFailure = "The device returned an unexpected response";
            }
            else if (response != null && response.PacketType == ResponsePacketTypes.SpecialResponse)
            {
                SpecialResultInfo answer = InterpreteSpecialResponse(response.PayloadData);
                if (answer.IsOk)
                {
                    // Blocks until the carrier stops, no answer arrives or the carrier is reported
                    // blocked, so the position check below sees the final position.
                    WaitForMoveToComplete();
                    var result1 = GetMainBoardPosition();
                    if (result1 == null || result1 != absolutePositionMuMeter)
                    {
                        result.ReasonForFailure = string.Format("The device was not able to reach position {0}", absolutePositionMuMeter);
                    }
                }
                else
                {
                    result.ReasonForFailure = answer.Description;
                }
            }
            else
            {
                result.ReasonForFailure = "The device returned no response";
            }
            return result;
        }

        /// <summary>
        /// Polls command id 2 every 500 ms for at most 10000 ms, which is up to 20 polls, each with
        /// SendRequest's own retries. Byte 0 of the answer is a progress percentage that is logged
        /// on every poll. No answer or running out of time gives ErrorTryAgain; a packet of another
        /// type is ignored and polling continues.
        /// </summary>
        private HardwareInitializeResult WaitForIntializeToComplete()
        {
            HardwareInitializeResult result = HardwareInitializeResult.ErrorTryAgain;
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = 2
            };
            int waitInterval = 500; // Wait in milliseconds
            int elapsedTime = 0;
            int maxTimeAllowed = 10000;
            do
            {
                CommandResponsePacket response = SendRequest(request);
                if (response == null)
                {
                    result = HardwareInitializeResult.ErrorTryAgain;
                    break;
                }
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    _logEntries.Add(new LogInfoEntry("INIT", "PROGRESS", string.Format("Hardware Initialization is at {0} percent.", response.PayloadData[0])));

                    // 0xFF is itself at least 100, so it is excluded here and handled by the next
                    // test as a failure; any value from 100 to 254 ends with InitDone.
                    if (response.PayloadData[0] >= 100 && response.PayloadData[0] != 0xFF)
                    {
                        result = HardwareInitializeResult.InitDone;
                        break;
                    }
                    if (response.PayloadData[0] == 0xFF)
                    {
                        result = HardwareInitializeResult.ErrorTryAgain;
                        break;
                    }
                }
                System.Threading.Thread.Sleep(waitInterval);
                elapsedTime += waitInterval;
            } while (elapsedTime < maxTimeAllowed);
            return result;
        }

        /// <summary>
        /// Returns false when the status cannot be read, is not a status answer or is not exactly
        /// four bytes, so an unreadable status never ends a move wait early.
        /// </summary>
        private bool IsMotorCarrierBlocked()
        {
            CommandResponsePacket response = GetHardwareStatusResponse(ConversationIds.MainBoard);
            if (response != null && response.PacketType == ResponsePacketTypes.GetAFAValueResponse && response.PayLoadDataLength == 4)
            {
                MainBoardHardwareStatus status = (MainBoardHardwareStatus)System.BitConverter.ToUInt32(response.PayloadData, 0);
                return (status | MainBoardHardwareStatus.MotorCarrierBlocked) == status;
            }
            return false;
        }

        /// <summary>
        /// Polls command id 0x010A on the main board every 500 ms. The loop ends when the first
        /// payload byte reads false, when no answer or a packet of another type arrives, or when
        /// the carrier still moves and the hardware status reports it blocked; no other condition
        /// ends it.
        /// </summary>
        private void WaitForMoveToComplete()
        {
            CommandRequestPacket request = new CommandRequestPacket(ConversationIds.MainBoard, RequestPacketTypes.GetAFAValueRequest)
            {
                CommandId = 0x010A
            };
            bool isMoving = true;
            while (isMoving)
            {
                var response = SendRequest(request);
                if (response == null)
                {
                    break;
                }
                if (response.PacketType == ResponsePacketTypes.GetAFAValueResponse)
                {
                    isMoving = BitConverter.ToBoolean(response.PayloadData, 0);
                    // The blocked check costs an extra status query and runs only while the
                    // carrier is still reported as moving.
                    if (isMoving && IsMotorCarrierBlocked())
                    {
                        break;
                    }
                }
                if (response.PacketType != ResponsePacketTypes.GetAFAValueResponse)
                {
                    break;
                }
                System.Threading.Thread.Sleep(500);

            }
        }

        #endregion
        #endregion


    }
}
