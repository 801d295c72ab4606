/*
 * Drives a Byk spectrophotometer by running an external ByckSpectro.exe with one command per call
 * and parsing its key=value output lines. Calibration and measurement run as two-step flows: a
 * Start method sets an instruction and raises a step event, and a Next method runs the device
 * command and raises the finished event. The last measurement and a cached calibration state are
 * shared between methods. Instruction text and error text share one message object, exposed as
 * SpectroMessage.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using JaltaVan.Valviza.Devices.Interop;
    using JaltaVan.Valviza.Devices.Interop.Communications;
    using JaltaVan.Valviza.Devices.Interop.Processing;
    using JaltaVan.Valviza.Devices.Interop.Spectros;
    using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
    using JaltaVan.Mix2WinNext.Services.Models;

    /// <summary>
    /// Results reach callers through events, and texts reach them through Instruction; nothing here
    /// runs in the background apart from the output reader used by ExecuteCommand.
    /// </summary>
    public class BykSpectroDevice : ISpectroDevice, IRemoteMeasurementSpectroDevice
    {
        public enum CalibrationSteps
        {
            AskUserToPlaceDeviceOnWhiteTile,
            AskUserToPlaceDeviceOnGreenTile
        }

        private readonly ILogger _logger;
        /// <summary>
        /// Set by NextMeasurementStep and GetMeasurementById, and read by GetMeasurement; it is
        /// null after an incomplete reading.
        /// </summary>
        private ISpectroMeasurementData _lastMeasurement;
        /// <summary>
        /// Tracks which tile the next SpectroNextCalibrationStep call should calibrate against.
        /// </summary>
        private CalibrationSteps _calibrationStep;

        /// <summary>
        /// Must stay a BykInstruction holding a BykMessageInfo, because SetInstruction and
        /// SetLastError cast to those types and would throw otherwise.
        /// </summary>
        public IInstructionInfo Instruction { get; set; } = new BykInstruction();

        /// <summary>
        /// A new instance is created on each read; its flags are constant.
        /// </summary>
        public ISpectroFeatures Features => new BykSpectroFeatures();

        public IMessageInfo SpectroMessage => this.Instruction.Instruction;

        public IConnectionDevice InjectedDevice { get; set; }

        public string SpectroSerialNumber { get; set; }

        public string SpectroFirmware { get; set; }

        public string SpectroName { get; set; }

        public event AbortedEventHandler Aborted;

        public event CalibrationFinishedEventHandler CalibrationFinished;

        public event CalibrationStepFinishedEventHandler CalibrationStepFinished;

        public event DBClearFinishedEventHandler DBClearFinished;

        public event DBClearStepFinishedEventHandler DBClearStepFinished;

        public event MeasurementFinishedEventHandler MeasurementFinished;

        public event MeasurementStepFinishedEventHandler MeasurementStepFinished;

        public event ResetFinishedEventHandler ResetFinished;

        public event ResetStepFinishedEventHandler ResetStepFinished;

        public event DeviceReleasedEventHandler SpectroReleased;

        public event DeviceSelectedEventHandler SpectroSelected;

        public event StateChangedEventHandler StateChanged;

        public BykSpectroDevice(ILogger logger)
        {
            this._logger = logger;
        }

        public void Abort()
        {
        }

        public Dictionary<string, string> GetCalibrationData()
        {
            return null;
        }

        public ISpectroMeasurementData GetMeasurement()
        {
            return this._lastMeasurement;
        }

        public ISpectroMeasurementData GetMeasurementById(string measurementId)
        {
            // Quotes are removed and trailing backslashes are trimmed so the id stays one quoted
            // argument; for example, a"b\ becomes "ab". A null id becomes "".
            var safeId = (measurementId ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
            if (!this.ExecuteCommand($"get-remote-measurement \"{safeId}\"", out var result))
            {
                return null;
            }

            var parameters = ParseResult(result);
            if (Get(parameters, "result") != "success")
            {
                this.SetLastError(Get(parameters, "description"));
                return null;
            }

            var lab45 = GetDoubles(parameters, "lab45");
            var reflection = GetDoubles(parameters, "reflection45");

            // Needs exactly three Lab values and at least 16 reflections; anything else clears the
            // last measurement and returns null without raising an event.
            if (lab45.Length == 3 && reflection.Length >= 16)
            {
                this._lastMeasurement = new BykMeasurement()
                {
                    Reflections = reflection,
                    ReflectionsSCE = new double[] { },
                    LabD6510 = lab45,
                };
            }
            else
            {
                this._lastMeasurement = null;
            }

            // The response may carry a calibrated flag, so the cached calibration state is
            // refreshed here too.
            this.UpdateCalibrationState(parameters);

            return this._lastMeasurement;
        }

        public bool OnlyLabMeasured()
        {
            return false;
        }

        public void SpectroNextDBClearStep()
        {
        }

        public void SpectroNextResetStep()
        {
        }

        public void SpectroRelease()
        {
        }

        /// <summary>
        /// The device is asked only while the state is still Unknown; once any response has
        /// reported a calibrated flag, the cached answer is returned.
        /// </summary>
        public bool SpectroRequiresCalibration()
        {
            if (this._calibrationState != CalibrationState.Unknown)
            {
                return this._calibrationState == CalibrationState.NotCalibrated;
            }

            // A failed query raises MeasurementFinished with Success false and answers false,
            // meaning no calibration is required.
            if (!this.ExecuteCommand("info", out var measurementResult))
            {
                this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                return false;
            }

            var dictionary = ParseResult(measurementResult);
            if (Get(dictionary, "result") != "success")
            {
                this.SetLastError(Get(dictionary, "description"));
                this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                return false;
            }

            // If the info response has no calibrated key, the state stays Unknown and the method
            // returns false, so the next call asks the device again.
            this.UpdateCalibrationState(dictionary);
            return this._calibrationState == CalibrationState.NotCalibrated;
        }

        public void SpectroSelect(string logPath)
        {
        }

        /// <summary>
        /// Always restarts at the white tile, whatever step an earlier calibration reached.
        /// </summary>
        public void SpectroStartCalibration()
        {
            this._calibrationStep = CalibrationSteps.AskUserToPlaceDeviceOnWhiteTile;
            this.SetInstruction("Please place device onto the white tile and press ok", true);
            this.CalibrationStepFinished?.Invoke(this, new BykSpectroEventArgs { InstructionsAvailable = true, Success = true });
        }

        public void SpectroNextCalibrationStep()
        {
            string result;
            switch (this._calibrationStep)
            {
                // On any failure the step is left unchanged, so calling again retries the same
                // tile.
                case CalibrationSteps.AskUserToPlaceDeviceOnWhiteTile:
                    if (!this.ExecuteCommand($"calibrate-white", out result))
                    {
                        this.CalibrationFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                        break;
                    }

                    var dictionary = ParseResult(result);
                    if (Get(dictionary, "result") != "success")
                    {
                        this.SetLastError(Get(dictionary, "description"));
                        this.CalibrationFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                        break;
                    }

                    // Moving to the green step only after calibrate-white succeeds keeps the order
                    // white then green.
                    this.SetInstruction("Please place device onto the green tile and press ok", true);
                    this._calibrationStep = CalibrationSteps.AskUserToPlaceDeviceOnGreenTile;
                    this.CalibrationStepFinished?.Invoke(this, new BykSpectroEventArgs { InstructionsAvailable = true, LastErrorAvailable = false, Success = true });
                    break;
                case CalibrationSteps.AskUserToPlaceDeviceOnGreenTile:
                    if (!this.ExecuteCommand($"calibrate-green", out result))
                    {
                        this.CalibrationFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                        break;
                    }

                    dictionary = ParseResult(result);
                    if (Get(dictionary, "result") != "success")
                    {
                        this.SetLastError(Get(dictionary, "description"));
                        this.CalibrationFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                        break;
                    }

                    // After success the step stays on green, so a further Next call without
                    // SpectroStartCalibration repeats the green calibration.
                    this._calibrationState = CalibrationState.Calibrated;
                    this.CalibrationFinished?.Invoke(this, new BykSpectroEventArgs { InstructionsAvailable = true, LastErrorAvailable = false, Success = true });
                    break;
            }
        }

        /// <summary>
        /// Overwrites the same Description that SetInstruction uses, so an error replaces any
        /// pending instruction text.
        /// </summary>
        private void SetLastError(string error)
        {
            var instructionInfo = (BykInstruction)this.Instruction;
            var messageInfo = (BykMessageInfo)this.Instruction.Instruction;
            messageInfo.Description = error;
        }

        private void SetInstruction(string instruction, bool askForConfirmation)
        {
            var instructionInfo = (BykInstruction)this.Instruction;
            var messageInfo = (BykMessageInfo)this.Instruction.Instruction;
            messageInfo.Description = instruction;
            // ShowOnly is the inverse of askForConfirmation; every call here passes true, which
            // leaves ShowOnly false.
            instructionInfo.ShowOnly = !askForConfirmation;
        }

        /// <summary>
        /// Reports success without running any device command.
        /// </summary>
        public void SpectroStartDBClear()
        {
            this.DBClearFinished?.Invoke(this, new BykSpectroEventArgs { Success = true });
        }

        /// <summary>
        /// Only prompts the user; the device is read when SpectroNextMeasurementStep follows.
        /// </summary>
        public void SpectroStartMeasurement()
        {
            this.SetInstruction("Please device on sample and press ok", true);
            this.MeasurementStepFinished?.Invoke(this, new BykSpectroEventArgs { Success = true, InstructionsAvailable = true });
        }

        public void SpectroStartMeasurementDirect()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runs measure, checks result=success, then requires three lab45 values and at least 16
        /// reflection45 values before storing a BykMeasurement.
        /// </summary>
        public void SpectroNextMeasurementStep()
        {
            if (!this.ExecuteCommand("measure", out var result))
            {
                this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                return;
            }

            var parameters = ParseResult(result);
            if (Get(parameters, "result") != "success")
            {
                this.SetLastError(Get(parameters, "description"));
                this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                return;
            }

            var lab45 = GetDoubles(parameters, "lab45");
            var reflection = GetDoubles(parameters, "reflection45");

            if (lab45.Length == 3 && reflection.Length >= 16)
            {
                this._lastMeasurement = new BykMeasurement()
                {
                    Reflections = reflection,
                    ReflectionsSCE = new double[] { },
                    LabD6510 = lab45,
                };
            }
            else
            {
                // This failure sets no last error text, so LastErrorAvailable stays false on the
                // event.
                this._lastMeasurement = null;
                this._logger.LogError("byk: incomplete measurement data");
                this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = false });
                return;
            }

            this.MeasurementFinished?.Invoke(this, new BykSpectroEventArgs { Success = true });
        }

        // Parsing Utilities
        private static string Get(IDictionary<string, string> dictionary, string tag)
        {
            // Missing keys give an empty string, so a comparison with "success" simply fails
            // instead of throwing.
            return dictionary.ContainsKey(tag) ? dictionary[tag] : string.Empty;
        }

        /// <summary>
        /// Parses comma-separated invariant-culture numbers; for example, "1.5,x,-3" gives [1.5, 0,
        /// -3].
        /// </summary>
        private static double[] GetDoubles(IDictionary<string, string> dictionary, string tag)
        {
            var pvalue = Get(dictionary, tag);
            // A missing or empty value yields an empty array, which fails the length checks made
            // by callers.
            if (string.IsNullOrEmpty(pvalue))
            {
                return new double[] { };
            }

            var values = pvalue.Split(new[] { ',' });
            var doubles = new double[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                // Entries that fail to parse stay 0, so the array length always equals the number
                // of comma-separated entries.
                if (double.TryParse(values[i], NumberStyles.Any, CultureInfo.InvariantCulture, out var d))
                {
                    doubles[i] = d;
                }
            }

            return doubles;
        }

        public void SpectroStartReset()
        {
            // Only a failure to run the process counts as an error; the command output is not
            // inspected.
            if (!this.ExecuteCommand($"clear-remote-measurements", out _))
            {
                this.ResetFinished?.Invoke(this, new BykSpectroEventArgs { Success = false, LastErrorAvailable = true });
                return;
            }

            this.ResetFinished?.Invoke(this, new BykSpectroEventArgs { Success = true });
        }

        /// <summary>
        /// Returns an empty sequence on process failure or a non-success result; otherwise it
        /// returns one RemoteMeasurement per key that holds an integer after "measurement".
        /// </summary>
        public IEnumerable<IRemoteMeasurement> GetRemoteMeasurements()
        {
            if (!this.ExecuteCommand($"remote-measurements", out var result))
            {
                return Enumerable.Empty<IRemoteMeasurement>();
            }

            var parameters = ParseResult(result);
            if (Get(parameters, "result") != "success")
            {
                this.SetLastError(Get(parameters, "description"));
                return Enumerable.Empty<IRemoteMeasurement>();
            }

            var elements = new List<IRemoteMeasurement>();
            // The match is not anchored and the number may be signed or decimal; for example,
            // "measurement3" gives 3, "measurement-2" gives -2, and "measurement1.5" matches but
            // is then skipped by int.TryParse.
            var parses = parameters.Keys.Select(k => Regex.Match(k, @"measurement(-?\d*\.{0,1}\d+)")).Where(r => r.Success);
            foreach (var match in parses)
            {
                if (int.TryParse(match.Groups[1].Value, out var idx))
                {
                    // Looks up by the matched text rather than the whole key, so a key with extra
                    // characters around the match is looked up as the shorter name.
                    var infos = Get(parameters, match.Value);
                    var measurement = new RemoteMeasurement(idx, infos);
                    elements.Add(measurement);
                }
            }

            return elements;
        }

        public string[] SpectroStoredMeasurementIDs()
        {
            throw new InvalidOperationException("This method is not valid for this spectro device, please use GetRemoteMeasurements defined on IRemoteMeasurementSpectroDevice");
        }

        // Parse of a string with \r\n separator to a map
        private static Dictionary<string, string> ParseResult(string result)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();

            // Lines are split on CRLF, which matches the separator ExecuteCommand appends to each
            // output line; empty lines are dropped.
            var lines = result.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var tokens = line.Split(new[] { '=' });
                // Only lines with exactly one '=' are kept; for example, "lab45=50,1,2" is kept,
                // while "a=b=c" and lines without '=' are skipped. A repeated key keeps its last
                // value.
                if (tokens.Length == 2)
                {
                    var key = tokens[0];
                    var value = tokens[1];
                    map[key] = value;
                }
            }

            return map;
        }

        /// <summary>
        /// Returns false only when the executable is missing or starting or reading the process
        /// throws; a timeout still returns true with whatever output arrived.
        /// </summary>
        private bool ExecuteCommand(string command, out string result)
        {
            result = string.Empty;
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var exePath = Path.Combine(folder, "ByckSpectro.exe");
            // Existence is checked next to the executing assembly, and the process is started with
            // that folder as its working directory.
            if (!File.Exists(exePath))
            {
                this._logger.LogError($"byk: ByckSpectro.exe not found in {exePath}");
                this.SetLastError($"ByckSpectro.exe not found in current folder");
                return false;
            }

            this._logger.Info($"byk: command:{command}");

            var process = new Process();
            process.StartInfo.FileName = "ByckSpectro.exe";
            process.StartInfo.Arguments = command;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WorkingDirectory = folder;
            // Output is redirected and read line by line through the event below, so data builds
            // up while the loop waits.
            process.StartInfo.RedirectStandardOutput = true;

            var isDone = false;
            string data = string.Empty;
            process.OutputDataReceived += new DataReceivedEventHandler((sender, args) =>
            {
                // A null line marks the end of the output stream, which ends the wait loop.
                if (args.Data == null)
                {
                    isDone = true;
                    return;
                }

                // Each line gets CRLF appended so ParseResult can split the text again.
                data += args.Data + "\r\n";
            });

            try
            {
                process.Start();
                process.BeginOutputReadLine();
                int wait = 0;
                // Polls every 100 ms; once wait reaches 15100, which is more than 15000, the loop
                // stops, giving about 15 seconds.
                while (!isDone)
                {
                    Thread.Sleep(100);
                    wait += 100;
                    if (wait > 15000)
                    {
                        break;
                    }
                }

                // A process still running after the wait is killed, so no device process outlives
                // the call.
                if (!process.HasExited)
                {
                    process.Kill();
                }

                result = data;
                this._logger.Info($"byk: result:{data}");
            }
            catch (Exception ex)
            {
                // The exception is only logged; no last error text is set here.
                this._logger.LogError($"byk: exception:{ex.ToString()}");
                return false;
            }

            return true;
        }

        private enum CalibrationState
        {
            Unknown,
            Calibrated,
            NotCalibrated,
        }

        /// <summary>
        /// Starts Unknown and changes only through UpdateCalibrationState or a successful green
        /// calibration.
        /// </summary>
        private CalibrationState _calibrationState = CalibrationState.Unknown;

        private void UpdateCalibrationState(IDictionary<string, string> dictionary)
        {
            var calibrated = Get(dictionary, "calibrated");
            // An absent or empty flag leaves the state unchanged; any value other than "true",
            // compared case-insensitively, counts as not calibrated.
            if (!string.IsNullOrEmpty(calibrated))
            {
                calibrated = calibrated.ToLower();
                this._calibrationState = calibrated == "true" ? CalibrationState.Calibrated : CalibrationState.NotCalibrated;
            }
        }
    }
}
