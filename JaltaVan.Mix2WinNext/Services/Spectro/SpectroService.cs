/*
 * Wraps a single spectrophotometer behind ISpectroService. It reads the device model and
 * connection options from settings to open the device lazily, and runs calibration, measurement
 * and clearing of stored measurements as step sequences driven by device events. Calibrate and
 * Measure only start a run. They save the caller's callback and the gloss level in fields, and the
 * device's finish events later read those fields to report the result. Raw device data becomes
 * SpectroMeasuredColor objects with gloss correction applied, and a repeated measurement can be
 * averaged. A shared lock object guards direct device calls, and a busy flag rejects overlapping
 * runs.
 */
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.Devices;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Interop;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Processing;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Attributes;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;
using JaltaVan.Mix2WinNext.Services.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    /// <summary>
    /// Holds at most one device at a time. Most public members call Init first when it has not run,
    /// so callers need no explicit setup. Close forces the next such call to open the device again.
    /// </summary>
    public class SpectroService : ISpectroService
    {
        /// <summary>
        /// Wavelength bounds in nanometres that every MeasuredSample built here starts from. Device
        /// data reaching outside them is converted before use.
        /// </summary>
        public const int MinimumWaveLength = 400;
        public const int MaximumWaveLength = 700;
        /// <summary>
        /// Interval values for that range. 20 is forced whenever device data has to be converted
        /// because it exceeds the bounds.
        /// </summary>
        public const int WavelengthInterval10 = 10;
        public const int WavelengthInterval20 = 20;

        /// <summary>
        /// Serializes direct device calls made by callers and by the background tasks of Calibrate
        /// and Measure. The device event handlers do not take it.
        /// </summary>
        private readonly object _lockObject = new object();

        private readonly IMessageBoxDialogService _messageBoxDialogService;
        private readonly ILocalizationService _localization;
        private readonly ILogger _logger;
        private readonly ISettingsService _settingsService;
        private readonly IBusyIndicatorMessage _busyIndicatorMessage;
        private readonly IMessengerService _messenger;

        private readonly IGlossService _glossService;
        private readonly ISpectroDeviceFactory _spectroDeviceFactory;
        /// <summary>
        /// Null until Init creates a device. Close sets it back to null, and so does any exception
        /// inside Init.
        /// </summary>
        private ISpectroDevice _device;
        /// <summary>
        /// Saved by MeasureInternal because the device result is converted later, in the
        /// MeasurementFinished handler or GetRemoteMeasurement, which read it then.
        /// </summary>
        private GlossLevel _glossCorrectionToApply;

        private SpectroParameters _params;
        private SpectroMeasuredColor _lastMeasurement;
        /// <summary>
        /// Callbacks kept in fields so that the device event handlers, which run outside the
        /// starting call, can report completion.
        /// </summary>
        private Action<bool> _calibrationFinished;
        private Action<bool, SpectroMeasuredColor> _measurementFinished;

        /// <summary>
        /// Set by Calibrate and Measure to reject a second run while one is active. It is cleared
        /// by the finish handlers or by a failure to start.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Set at the start of Init, so later lazy calls skip Init even when no model was
        /// configured and no device exists. Only Close or an exception in Init clears it.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Set to true directly for one model. For all other models it comes from the
        /// SpectroSelected event and is cleared by SpectroReleased or Close.
        /// </summary>
        private bool _isConnected;

        public SpectroService(
            IMessageBoxDialogService messageBoxDialogService,
            ILocalizationService localization,
            IMessengerService messenger,
            ISettingsService settingsService,
            ILogger logger,
            IBusyIndicatorMessage busyIndicatorMessage,
            ISpectroDeviceFactory spectroDeviceFactory,
            IGlossService glossService)
        {
            _busyIndicatorMessage = busyIndicatorMessage;
            _messageBoxDialogService = messageBoxDialogService;
            _messenger = messenger;
            _localization = localization;
            _logger = logger;
            _settingsService = settingsService;
            _spectroDeviceFactory = spectroDeviceFactory;
            _glossService = glossService;
        }

        /// <summary>
        /// Does not trigger Init, so it stays false until another member has opened the device.
        /// </summary>
        public bool SupportsLABOnly => _device != null && _isConnected && _device.Features.LabOnly;

        /// <summary>
        /// Opens the device on first use. For models connected through SpectroSelect, the result
        /// depends on whether the SpectroSelected event has already set _isConnected.
        /// </summary>
        public bool DeviceFound()
        {
            if (!_initialized)
            {
                Init();
            }

            if (_device == null)
            {
                return false;
            }

            return _isConnected;
        }

        /// <summary>
        /// Unlike the neighbouring checks, this reports the device feature without requiring a live
        /// connection.
        /// </summary>
        public bool CanMeasureSCE()
        {
            if (!_initialized)
            {
                Init();
            }

            if (_device == null)
            {
                return false;
            }

            return _device.Features.CanMeasureSCE;
        }

        /// <summary>
        /// A missing or disconnected device reports no need for calibration, so callers cannot tell
        /// that case from a calibrated device.
        /// </summary>
        public bool NeedsCalibration()
        {
            if (!_initialized)
            {
                Init();
            }

            if (_device == null || !_isConnected)
            {
                return false;
            }

            return _device.SpectroRequiresCalibration();
        }

        /// <summary>
        /// Does not call Init. It returns false until the device has been opened and connected
        /// elsewhere.
        /// </summary>
        public bool SupportsRemoteMeasurements()
        {
            if (_device == null || !_isConnected)
            {
                return false;
            }

            return _device.Features.StoreMeasurements;
        }

        /// <summary>
        /// Only starts the clear. DBClearStepFinished advances each step, and DBClearFinished shows
        /// the outcome dialog.
        /// </summary>
        public void ClearRemoteMeasurements()
        {
            if (_device == null || !_isConnected)
            {
                return;
            }

            lock (_lockObject)
            {
                _device.SpectroStartDBClear();
            }
        }

        public IEnumerable<IRemoteMeasurement> GetRemoteMeasurements()
        {
            if (_device == null || !_isConnected)
            {
                return Enumerable.Empty<IRemoteMeasurement>();
            }

            lock (_lockObject)
            {
                // Devices that implement the remote-measurement interface supply their entries
                // directly. Other devices fall back to stored IDs.
                if (_device is IRemoteMeasurementSpectroDevice ridd)
                {
                    return ridd.GetRemoteMeasurements();
                }

#pragma warning disable 618
                // The obsolete-member warning is suppressed for this call. Each stored ID becomes
                // a RemoteMeasurement with a null numeric id. The Select projection runs lazily
                // when the caller enumerates the result, after the lock has been released.
                return _device.SpectroStoredMeasurementIDs().Select(rm => new RemoteMeasurement(null, rm));
#pragma warning restore 618
            }
        }

        public SpectroMeasuredColor GetRemoteMeasurement(IRemoteMeasurement remoteMeasurement)
        {
            if (_device == null || !_isConnected || remoteMeasurement == null)
            {
                return null;
            }

            lock (_lockObject)
            {
                // The numeric id, when present, is the lookup key, formatted culture-invariantly
                // (for example 42 becomes "42"). Otherwise the entry's Name is used.
                var measurement = _device.GetMeasurementById(remoteMeasurement.RemoteMeasurementId?.ToString(CultureInfo.InvariantCulture) ?? remoteMeasurement.Name);
                // The conversion applies the gloss level saved by the most recent Measure call,
                // and the result becomes the last measurement.
                _lastMeasurement = GetSpectroMeasuredColor(measurement);
                return _lastMeasurement;
            }
        }

        /// <summary>
        /// Returns at once. Completion arrives through _device_CalibrationFinished. When the device
        /// is missing, disconnected or busy, the callback is never invoked.
        /// </summary>
        public void Calibrate(Action<bool> calibrationFinished)
        {
            if (!_initialized)
            {
                Init();
            }

            if (_device == null || !_isConnected || _busy)
            {
                return;
            }

            _busy = true;
            _calibrationFinished = calibrationFinished;
            _messenger.Send(_busyIndicatorMessage.ShowSpinnerAndDimGui());

            // The background task only starts the sequence. CalibrationStepFinished drives every
            // later step.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (_lockObject)
                    {
                        
                        _logger.Info("Spectro: Start calibration");
                        _device.SpectroStartCalibration();
                       
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                    // When starting fails, this path undoes the busy state and spinner itself and
                    // reports false to the caller.
                    _busy = false;
                    _messenger.Send(_busyIndicatorMessage.HideSpinnerAndUnDimGui());
                    calibrationFinished?.Invoke(false);
                }
            });
        }

        /// <summary>
        /// With no continueMeasuring, this takes one measurement. With one, it repeats measurements
        /// while each succeeds and the predicate, given the colors collected so far, returns true,
        /// then reports their average.
        /// </summary>
        public Task Measure(GlossLevel glossCorrectionToApply, Action<bool, SpectroMeasuredColor> measurementFinished,
            Func<List<SpectroMeasuredColor>, bool> continueMeasuring = null)
        {
            if (!_initialized)
            {
                Init();
            }

            if (_device == null || !_isConnected)
            {
                return Task.CompletedTask;
            }

            // A run already in progress makes this return without ever invoking
            // measurementFinished.
            if (_busy)
            {
                return Task.CompletedTask;
            }

            _busy = true;

            if (continueMeasuring == null)
            {
                // The returned task completes once MeasureInternal has started the measurement.
                // The result itself arrives through the callback.
                return Task.Run(() => MeasureInternal(glossCorrectionToApply, measurementFinished));
            }

            // Both lists are filled by the per-measurement callback: one success flag per finished
            // measurement, and one color per successful one.
            var measuredColors = new List<SpectroMeasuredColor>();
            var measureMentsDone = new List<bool>();
            return Task.Run(
                () =>
                {
                    // Each pass starts one measurement through MeasureInternal. The loop stops as
                    // soon as a recorded flag is false or continueMeasuring returns false.
                    do
                    {
                        MeasureInternal(
                            glossCorrectionToApply,
                            (b, measurement) =>
                            {
                                measureMentsDone.Add(b);
                                if (!b)
                                {
                                    return;
                                }

                                measuredColors.Add(measurement);
                                
                            });
                    }
                    while (measureMentsDone.All(b => b) && continueMeasuring(measuredColors));

                    // A single failed measurement among those recorded makes the whole run report
                    // false with a null color.
                    if (measureMentsDone.All(b => b))
                    {
                        _lastMeasurement = CalculateAverageMeasuredColor(measuredColors);
                        measurementFinished(true, _lastMeasurement);
                    }
                    else
                    {
                        measurementFinished(false, null);
                    }
                    
                });


        }

        /// <summary>
        /// Each call overwrites the saved callback and gloss level, because
        /// _device_MeasurementFinished reads those fields to deliver the result.
        /// </summary>
        private void MeasureInternal(GlossLevel glossCorrectionToApply, Action<bool, SpectroMeasuredColor> measurementFinished)
        {
            _measurementFinished = measurementFinished;
            _glossCorrectionToApply = glossCorrectionToApply;
            try
            {
                lock (_lockObject)
                {
                    _logger.Info("Spectro: Start measurement");
                    // The spinner is shown before the device call. The finish handler hides it, or
                    // the catch block below does if the start throws.
                    _messenger.Send(_busyIndicatorMessage.ShowSpinnerAndDimGui());
                    _device.SpectroStartMeasurement();
                    
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
                _busy = false;
                _messenger.Send(_busyIndicatorMessage.HideSpinnerAndUnDimGui());
                measurementFinished?.Invoke(false, null);
            }
        }

        /// <summary>
        /// A single color is returned as the same instance. Otherwise each reflectance index is
        /// averaged across all colors: values 0.2 and 0.4 at index 0 give 0.3. The first color's
        /// start wavelength, interval and count describe the result.
        /// </summary>
        private SpectroMeasuredColor CalculateAverageMeasuredColor(List<SpectroMeasuredColor> measuredColors)
        {
            if (measuredColors?.Count == 1)
            {
                return measuredColors.First();
            }

            var measuredColor_0 = measuredColors.First();
            var reflectionInfo = measuredColor_0.Reflections;
            // The first color's reflectance count sets how many indexes are averaged, so the other
            // colors are read at those same indexes.
            var amountOfReflections = reflectionInfo.Reflection.Count();
            var xyz = new double[amountOfReflections];
            for (var idx = 0; idx < amountOfReflections; idx++)
            {
                xyz[idx] = measuredColors.Average(mc => mc.Reflections.Reflection[idx]);
            }

            // Only the averaged reflectances and the first color's wavelength layout go into the
            // result. Gloss fields of the inputs are not copied.
            return new SpectroMeasuredColor(new ReflectionsInfo(reflectionInfo.StartWavelength, reflectionInfo.WavelengthInterval, reflectionInfo.WavelengthCount, xyz, 0.0,  false));
        }

        /// <summary>
        /// Reads the flag only and does not open the device.
        /// </summary>
        public bool IsConnected()
        {
            return _isConnected;
        }

        public void Close()
        {
            // The flags are reset under the lock so that the next lazy call runs Init again. A
            // failure to release is logged, and the device reference is dropped anyway.
            lock (_lockObject)
            {
                _initialized = false;

                _isConnected = false;
                if (_device == null)
                {
                    return;
                }

                _logger.Info("Spectro: close");
                try
                {
                    _device.SpectroRelease();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                }

                _device = null;
            }
        }

        /// <summary>
        /// Returns early when already initialized or when a device exists. Model, port and serial
        /// number come from the spectro options in settings. If no model is configured, it returns
        /// with no device, and the initialized flag still blocks retries.
        /// </summary>
        public void Init()
        {
            try
            {
                if (_initialized)
                {
                    return;
                }

                // Set before any work is done, so a later call returns immediately even if this
                // run stops early.
                _initialized = true;
                if (_device != null)
                {
                    return;
                }

                _logger.Info("Spectro: initialize device");

                _params = new SpectroParameters();
                var options = _settingsService.GetSpectroOptions();

                // A missing option or an empty value leaves SpectroType empty, which ends
                // initialization below.
                _params.SpectroType = options.FirstOrDefault(e => e.OptionName == Settings.SPECTROOPTIONSPECTROMODEL)?.CurrentValue;

                if (string.IsNullOrEmpty(_params.SpectroType))
                {
                    return;
                }

                _params.ConnectionDeviceId = options.FirstOrDefault(e => e.OptionName == Settings.SPECTROOPTIONSERIALPORT)?.CurrentValue;
                _params.SpectroSerialNumber = options.FirstOrDefault(e => e.OptionName == Settings.SPECTROOPTIONSERIALNUMBER)?.CurrentValue;

                _params.PlateCalRefPath = AppSettings.PlateCalRefFolder;
                _params.SpectroGeometry = "Unknown";
                _params.CaRMAMode = true;
                _params.AutoDetectPort = false;
                _params.ApertureType = ApertureTypes.MeasurementAperture;
                _params.LogMeasurements = true;
                _params.MeasureUsingUvFilter = true;
                _params.LogLevel = global::Valviza.Interop.LogLevel.Info;

                // Resolved from the SpectroModel enum by its description. Unknown models give 0.
                _params.SpectroBaseMessageId = GetBaseMessageId(_params.SpectroType);

                // Case-sensitive match on one model name. That model is built from the logger
                // alone and treated as connected immediately, without calling SpectroSelect.
                if (string.Compare(_params.SpectroType, "Byk AM Vision", false) == 0)
                {
                    _logger.Info($"Spectro: opening {_params.SpectroType} device");
                    _device = _spectroDeviceFactory.Create(_logger);
                    // Handlers are attached before any further device calls, so no event raised
                    // afterwards is missed.
                    ConfigureEventHandlers();
                    _isConnected = true;
                }
                else
                {
                    // Every other model is built from the parameters and a calculator.
                    // SpectroSelect then opens it on the configured port, and the connection state
                    // arrives through the SpectroSelected event.
                    _device = _spectroDeviceFactory.Create(_params, new SpectroCalculator());
                    ConfigureEventHandlers();
                    _logger.Info($"Spectro: opening {_params.SpectroType} on COM:{_params.ConnectionDeviceId}");
                    _device.SpectroSelect(AppSettings.LogFolder);
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves no device and clears both flags, so the next lazy call tries
                // again.
                _device = null;
                _initialized = false;
                _isConnected = false;
                _logger.LogError(ex);
            }
        }

        /// <summary>
        /// Attaches the service to all twelve device events. It is called once per device created
        /// in Init, because Init only creates a device when none exists.
        /// </summary>
        private void ConfigureEventHandlers()
        {
            _device.CalibrationFinished += _device_CalibrationFinished;
            _device.CalibrationStepFinished += _device_CalibrationStepFinished;
            _device.Aborted += _device_Aborted;
            _device.MeasurementFinished += _device_MeasurementFinished;
            _device.MeasurementStepFinished += _device_MeasurementStepFinished;
            _device.ResetFinished += _device_ResetFinished;
            _device.ResetStepFinished += _device_ResetStepFinished;
            _device.SpectroReleased += _device_SpectroReleased;
            _device.SpectroSelected += _device_SpectroSelected;
            _device.StateChanged += _device_StateChanged;
            _device.DBClearStepFinished += _device_DBClearStepFinished;
            _device.DBClearFinished += _device_DBClearFinished;
        }

        /// <summary>
        /// Set by the measurement finish handler, by averaging and by GetRemoteMeasurement. It is
        /// null until one of those has run.
        /// </summary>
        public SpectroMeasuredColor GetLastMeasurement()
        {
            return _lastMeasurement;
        }

        /// <summary>
        /// An async void event handler. It shows a localized dialog reporting whether clearing
        /// succeeded, and nothing else changes.
        /// </summary>
        private async void _device_DBClearFinished(object sender, IDeviceEventArgs e)

        {
            if (e.Success)
            {
                await _messageBoxDialogService.ShowAsync(null,
                    Contracts.Interfaces.MessageBoxButtons.Ok,
                    _localization.Translate(Translations.CLEARREMOTE),
                    _localization.Translate(Translations.REMOTEMEASUREMENTSCLEARED)).ConfigureAwait(false);
            }
            else
            {
                await _messageBoxDialogService.ShowAsync(null,
                    Contracts.Interfaces.MessageBoxButtons.Ok,
                    _localization.Translate(Translations.CLEARREMOTE),
                    _localization.Translate(Translations.REMOTEMEASUREMENTSCLEAREDFAILED)).ConfigureAwait(false);
            }
        }


        private void _device_DBClearStepFinished(object sender, IDeviceEventArgs e)
        {
            // The clear sequence advances only after a successful step. A failed step requests
            // nothing further here.
            if (e.Success)
            {
                try
                {
                    _device.SpectroNextDBClearStep();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                }
            }
        }

        private string GetSpectroError(bool isErrorAvailable)
        {
            // When the device reports no error details, a fixed English fallback text is shown
            // instead.
            return isErrorAvailable ? GetSpectroMessage(_device.SpectroMessage) : "Unknown error, see log";
        }

        /// <summary>
        /// A null measurement gives null. Lab-only data keeps its D65/10 Lab values and gets LCh
        /// computed here. Spectral data is turned into a MeasuredSample and gloss-corrected through
        /// IGlossService with the saved level.
        /// </summary>
        private SpectroMeasuredColor GetSpectroMeasuredColor(ISpectroMeasurementData measurement)
        {
            if (measurement == null)
            {
                return null;
            }


            if (measurement.LabOnly)
            {
                var labOnlyMeasurement = new SpectroMeasuredColor(measurement.LabD6510);
                //Calculate LCH since spectro doesn't supply it by default
                var lch = new double[3];
                var calculator = new Calculator();
                // The calculator fills lch in the order L, C, H, matching the assignments below.
                calculator.GetLChFromLab(measurement.LabD6510, ref lch);
                labOnlyMeasurement.LChD65_10.L = lch[0];
                labOnlyMeasurement.LChD65_10.C = lch[1];
                labOnlyMeasurement.LChD65_10.H = lch[2];

                return labOnlyMeasurement;
            }

            var tempMeasurement = GetMeasuredSampleFromSpectroMeasurementData(measurement);
            var gloss2014Correction = _glossService.ApplyGlossCorrection(tempMeasurement, 0.0, 0.0, _glossCorrectionToApply);

            // The sample's reflection array is stored as ReflectionsNotGlossCorrected, and the
            // value returned by the gloss service as Gloss2014Correction.
            return new SpectroMeasuredColor(tempMeasurement)
            {
                ReflectionsNotGlossCorrected = tempMeasurement.Reflections.Reflection,
                Gloss2014Correction = gloss2014Correction
            };
        }

        /// <summary>
        /// The reflection arrays are cloned so that conversion never writes into the device's own
        /// arrays. The sample always starts at MinimumWaveLength, and its count is taken from the
        /// main array after any conversion.
        /// </summary>
        private MeasuredSample GetMeasuredSampleFromSpectroMeasurementData(ISpectroMeasurementData measurement)
        {
            //Get base info
            var mainReflections = (double[]) measurement.Reflections.Clone();
            var sceReflections = measurement.HasReflectionsSCE ? (double[]) measurement.ReflectionsSCE.Clone() : null;
            var wavelengthInterval = measurement.WavelengthInterval;

            // Data starting below 400 or ending above 700 (for example 360 to 750) is converted
            // and gets interval 20. Data within 400 to 700 keeps the device's own interval, for
            // example 10.
            if (measurement.StartWavelength < MinimumWaveLength || measurement.EndWavelength > MaximumWaveLength)
            {
                wavelengthInterval = WavelengthInterval20;
                mainReflections = new ReflectionRangeConverter().Execute(mainReflections);
                if (measurement.HasReflectionsSCE)
                {
                    sceReflections = new ReflectionRangeConverter().Execute(sceReflections);
                }
            }

            //Create measurementSample
            return new MeasuredSample(MinimumWaveLength, wavelengthInterval, mainReflections.Length, mainReflections, sceReflections, 0.0, false, true);
        }

        /// <summary>
        /// Attached so the event has a subscriber, but it takes no action, just like the reset and
        /// abort handlers.
        /// </summary>
        private void _device_StateChanged(object sender, IStateChangedEventArgs e)
        {
            
        }

        private void _device_SpectroSelected(object sender, IDeviceEventArgs e)
        {
           
            // The connection flag follows the selection result, and the outcome is broadcast as
            // OnSpectroConnected so other parts of the app can react.
            _isConnected = e.Success;
            _messenger.Send(new OnSpectroConnected(_isConnected));
        }

        private void _device_SpectroReleased(object sender, IDeviceEventArgs e)
        {
            // Only clears the flag. No message is sent, unlike on selection.
            _isConnected =  false;
        }

        private void _device_ResetStepFinished(object sender, IDeviceEventArgs e)
        {
            
        }

        private void _device_ResetFinished(object sender, IDeviceEventArgs e)
        {
           
        }

        /// <summary>
        /// After a successful step, any instruction is shown and this handler blocks on the dialog
        /// before requesting the next step. A failed step shows the error and stops requesting
        /// steps. Exceptions are logged, not rethrown.
        /// </summary>
        private void _device_MeasurementStepFinished(object sender, IDeviceEventArgs e)
        {
            try
            {
                if (e.Success)
                {
                    if (e.InstructionsAvailable)
                    {
                        _logger.Info($"Spectro: Measure {_device.Instruction.Instruction.Description}");
                        ShowInstructionAsync(Translations.MEASURE).Wait();
                    }
                }
                else
                {
                    _logger.LogError("Spectro: Measurement failed");
                    _messageBoxDialogService.ShowAsync(MessageBoxIcon.Error,
                            Contracts.Interfaces.MessageBoxButtons.Ok,
                            _localization.Translate(Translations.MEASURE),
                            GetSpectroError(e.LastErrorAvailable))
                        .Wait();
                    return;
                }

                _device.SpectroNextMeasurementStep();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
            }
        }

        private void _device_MeasurementFinished(object sender, IDeviceEventArgs e)
        {
            // Open instruction dialogs are closed and the busy flag is cleared before the result
            // is read.
            _messageBoxDialogService.CloseAll();
            _busy = false;

            // When no callback is saved, the spinner is left as is and the measurement is neither
            // converted nor stored.
            if (_measurementFinished != null)
            {
                _logger.Info("Spectro: Measure finished");
                _messenger.Send(_busyIndicatorMessage.HideSpinnerAndUnDimGui());
                _lastMeasurement = GetSpectroMeasuredColor(_device.GetMeasurement());
                // The callback receives the device's success flag together with whatever the
                // conversion produced, so on failure the color can still be non-null.
                _measurementFinished(e.Success, _lastMeasurement);
            }
        }

        private void _device_Aborted(object sender, IDeviceEventArgs e)
        {
            
        }

        /// <summary>
        /// Same step pattern as measurement, but here the instruction and error dialogs are awaited
        /// instead of blocked on.
        /// </summary>
        private async void _device_CalibrationStepFinished(object sender, IDeviceEventArgs e)
        {
            try
            {
                if (e.Success)
                {
                    if (e.InstructionsAvailable)
                    {
                        _logger.Info($"Spectro: calibration:{_device.Instruction.Instruction.Description}");
                        await ShowInstructionAsync(Translations.CALIBRATE).ConfigureAwait(false);
                    }
                }
                else
                {
                    _logger.LogError("Spectro: calibration failed");
                    await _messageBoxDialogService.ShowAsync(MessageBoxIcon.Error,
                        Contracts.Interfaces.MessageBoxButtons.Ok,
                        _localization.Translate(Translations.CALIBRATE),
                        GetSpectroError(e.LastErrorAvailable)).ConfigureAwait(false);
                    return;
                }

                _device.SpectroNextCalibrationStep();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
            }
        }

        /// <summary>
        /// The title is a translation key. For models outside the listed set, a show-only
        /// instruction appears as a button-less dialog that closes after 30 seconds and is not
        /// awaited, so the next step starts at once. In every other case, the OK dialog is awaited.
        /// </summary>
        private async Task ShowInstructionAsync(long title)
        {
            var text = GetSpectroMessage(_device.Instruction.Instruction);
            var pictureInfo = _device.Instruction.Picture;
            if (!new List<string> {"DF100", "DF110", "DF80", "DC200", "DC400", "DC800", "Check II Plus"}.Contains(_params.SpectroType) && _device.Instruction.ShowOnly)
            {
                _messageBoxDialogService.CloseAll();
                _messageBoxDialogService.ShowAsync(GetSpectroImage(pictureInfo),
                        Contracts.Interfaces.MessageBoxButtons.None,
                        _localization.Translate(title),
                        text,
                        TimeSpan.FromSeconds(30));
            }
            else
            {
                await _messageBoxDialogService.ShowAsync(GetSpectroImage(pictureInfo),
                        Contracts.Interfaces.MessageBoxButtons.Ok,
                        _localization.Translate(title), text).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The result dialog is awaited before the callback runs. Because _busy is cleared after
        /// the try block, a new run is refused until this handler ends, including when it throws.
        /// </summary>
        private async void _device_CalibrationFinished(object sender, IDeviceEventArgs e)
        {
            try
            {
                _messageBoxDialogService.CloseAll();
                if (e.Success)
                {
                    _logger.Info("Spectro: calibration finished");
                    await _messageBoxDialogService.ShowAsync(MessageBoxIcon.Calibration,
                        Contracts.Interfaces.MessageBoxButtons.Ok,
                        _localization.Translate(Translations.CALIBRATE),
                        _localization.Translate(Translations.CALIBRATIONSUCCESS)).ConfigureAwait(false);
                }
                else
                {
                    _logger.LogError("Spectro: calibration failed");
                    await _messageBoxDialogService.ShowAsync(MessageBoxIcon.Calibration,
                        Contracts.Interfaces.MessageBoxButtons.Ok,
                        _localization.Translate(Translations.CALIBRATE),
                        _localization.Translate(Translations.CALIBRATIONFAILED)).ConfigureAwait(false);
                }

                if (_calibrationFinished != null)
                {
                    _messenger.Send(_busyIndicatorMessage.HideSpinnerAndUnDimGui());
                    _calibrationFinished(e.Success);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex);
            }

            _busy = false;
        }

        private static string GetSpectroImage(IMessageInfo pictureInfo)
        {
            // No picture or an empty description gives no image. Otherwise the description is a
            // file name inside the spectro graphics folder.
            return string.IsNullOrEmpty(pictureInfo?.Description) ? null : Path.Combine(AppSettings.SpectroGraphicsFolder, pictureInfo.Description);
        }

        private static int GetBaseMessageId(string spectroType)
        {
            // An empty model name, a name matching no SpectroModel, or a model without the
            // attribute all give 0.
            if (string.IsNullOrWhiteSpace(spectroType))
            {
                return 0;
            }

            var value = spectroType.AsEnumByDescription<SpectroModel>();
            return value?.GetAttribute<BaseMessageIdAttribute>()?.Value ?? 0;
        }

        /// <summary>
        /// A null message gives an empty string. IDs strictly between the two bounds are
        /// translated, so an ID equal to a bound is not. A blank translation falls back to the
        /// device's own description.
        /// </summary>
        private string GetSpectroMessage(IMessageInfo messageInfo)
        {
            if (messageInfo == null)
            {
                return string.Empty;
            }

            if (messageInfo.ID > 600001000 &&
                messageInfo.ID < 600019000)
            {
                var message = _localization.Translate(messageInfo.ID);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    return message;
                }
            }

            return messageInfo.Description;
        }
    }
}
