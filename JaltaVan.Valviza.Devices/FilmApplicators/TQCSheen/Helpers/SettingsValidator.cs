/*
 * Checks film applicator settings against fixed ranges and collects a readable message for each
 * violation. ValidateSettings clears Errors, then checks connection, heated bed and run settings
 * in that order, so messages appear in that order. Each part that is null adds one message and is
 * skipped. The method returns true when at least one error was found, so true means the settings
 * are invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers
{
    using Interfacing = JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
    /// <summary>
    /// Responsible for validation
    /// </summary>
    public class SettingsValidator
    {
        #region constants
        /// <summary>
        /// The minimum auto-shutoff is one hour; both shutoff bounds are inclusive.
        /// </summary>
        private static readonly TimeSpan MinimumHeatedBedAutoShutoff = new TimeSpan(01, 00, 00);

        /// <summary>
        /// TimeSpan(91, 0, 0) is 91 hours, that is 3 days and 19 hours.
        /// </summary>
        private static readonly TimeSpan MaximumHeatedBedAutoShutoff = new TimeSpan(91, 00, 00);
        
        internal const int MinimumHeatedBedTemperatureCelcius = 25;

        internal const int MaximumHeatedBedTemperatureCelcius = 125;

        /// <summary>
        /// 77 °F and 257 °F are 25 °C and 125 °C converted with C × 9/5 + 32; rounding whole
        /// numbers leaves them unchanged.
        /// </summary>
        private static readonly int MinimumHeatedBedTemperatureFahrenheit = (int)Math.Round(77.0D, MidpointRounding.AwayFromZero);

        private static readonly int MaximumHeatedBedTemperatureFahrenheit = (int)Math.Round(257.0D, MidpointRounding.AwayFromZero);

        internal const int RunSettingsStartMinimumMuMeter = 0;

        /// <summary>
        /// Start may range from 0 to 429000 µm and stop from 1000 to 430000 µm; all bounds are
        /// inclusive.
        /// </summary>
        private const int RunSettingsStartMaximumMuMeter = 429000;

        private const int RunSettingsStopMinimumMuMeter = 1000;

        internal const int RunSettingsStopMaximumMuMeter = 430000;

        /// <summary>
        /// The same range, 1000 to 500000 µm/s (1 to 500 mm/s), applies to the run speed and to
        /// both jog speeds.
        /// </summary>
        internal const int RunSettingsMinimumSpeedMuMeterSecond = 1000;

        internal const int RunSettingsMaximumSpeedMuMeterSecond = 500000;
        #endregion constants

        /// <summary>
        /// Error messages
        /// </summary>
        public IList<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Validates all settings
        /// </summary>
        /// <returns>True when any of the settings was invalid</returns>
        public bool ValidateSettings(Interfacing.Settings.IFilmApplicatorSettings settings)
        {
            // Clean error list
            Errors.Clear();

            // Validate individual settings
            Validate(settings.ConnectionSettings);
            Validate(settings.HeatedBedSettings);
            Validate(settings.RunSettings);

            // Return validation result
            return Errors.Any();
        }

        /// <summary>
        /// Validates RunSettings
        /// </summary>
        /// <param name="runSettings">Settings object</param>
        private void Validate(Interfacing.Settings.IRunSettings runSettings)
        {
            // Returning here after adding the message keeps the property reads below from
            // dereferencing null.
            if (runSettings == null)
            {
                Errors.Add("No run settings available");
                return;
            }
            
            // Check StartPosition
            if (runSettings.RunStartPositionMuMeter < RunSettingsStartMinimumMuMeter
                || runSettings.RunStartPositionMuMeter > RunSettingsStartMaximumMuMeter)
            {
                // Each check appends on its own, so one settings object can add several messages.
                // For example, start 430000 and stop 500 produce a start error, a stop error and
                // an ordering error.
                Errors.Add(
                    $"Start position {runSettings.RunStartPositionMuMeter} micro meter is out of range.");
            }

            // Check Stop Position

            if (runSettings.RunStopPositionMuMeter < RunSettingsStopMinimumMuMeter
                || runSettings.RunStopPositionMuMeter > RunSettingsStopMaximumMuMeter)
            {
                Errors.Add(
                    $"Stop position {runSettings.RunStopPositionMuMeter} micro meter is out of range");
            }

            // Check relation between the two values.
            if (runSettings.RunStartPositionMuMeter >= runSettings.RunStopPositionMuMeter)
            {
                // The test uses >=, so equal start and stop positions are also rejected.
                Errors.Add("Stop position must be larger than Start position");
            }

            // Check RunSpeed
            if (runSettings.RunSpeedMuMeterPerSecond < RunSettingsMinimumSpeedMuMeterSecond
                || runSettings.RunSpeedMuMeterPerSecond > RunSettingsMaximumSpeedMuMeterSecond)
            {
                Errors.Add(
                    $"Run speed {runSettings.RunSpeedMuMeterPerSecond} micro meter per second is out of range");
            }

            // Check Jog LeftToRight
            if (runSettings.JogSpeedLeftToRightMuMeterPerSecond < RunSettingsMinimumSpeedMuMeterSecond
                || runSettings.JogSpeedLeftToRightMuMeterPerSecond > RunSettingsMaximumSpeedMuMeterSecond)
            {
                Errors.Add(
                    $"Jog speed left to right {runSettings.JogSpeedLeftToRightMuMeterPerSecond} micro meter per second is out of range");
            }

            // Check Jog RightToLeft
            if (runSettings.JogSpeedRightToLeftMuMeterPerSecond < RunSettingsMinimumSpeedMuMeterSecond
                || runSettings.JogSpeedRightToLeftMuMeterPerSecond > RunSettingsMaximumSpeedMuMeterSecond)
            {
                Errors.Add(
                    $"Jog speed right to left {runSettings.JogSpeedRightToLeftMuMeterPerSecond} micro meter per second is out of range");
            }
        }

        /// <summary>
        /// Validates HeatedBedSettings
        /// </summary>
        /// <param name="heatedBedSettings">Settings object</param>
        private void Validate(Interfacing.Settings.IHeatedBedSettings heatedBedSettings)
        {
            if (heatedBedSettings == null)
            {
                Errors.Add("No heated bed settings available");
                return;
            }

            // Check shut-off
            if (heatedBedSettings.AutoShutoff < MinimumHeatedBedAutoShutoff
                || heatedBedSettings.AutoShutoff > MaximumHeatedBedAutoShutoff)
            {
                // The hh format shows only the hours within a day (0 to 23) and drops whole days,
                // so a 92-hour value prints as 20:00.
                Errors.Add($"Heated bed shutoff timer {heatedBedSettings.AutoShutoff.ToString(@"hh\:mm")} (hh:mm) is out of range");
            }

            // Check temperature
            if (heatedBedSettings.Temperature < MinimumHeatedBedTemperatureCelcius
                || heatedBedSettings.Temperature > MaximumHeatedBedTemperatureCelcius)
            {
                // Temperature is checked only in Celsius, from 25 to 125 inclusive.
                Errors.Add(
                    $"Heated bed temperature {heatedBedSettings.Temperature}degree Celcius is out of range");
            }
        }

        /// <summary>
        /// Validates ConnectionSettings
        /// </summary>
        /// <param name="connectionSettings">Settings object</param>
        private void Validate(Interfacing.Settings.IConnectionSettings connectionSettings)
        {
            // Check for any null values
            if (connectionSettings == null)
            {
                Errors.Add("No instrument settings available");
                return;
            }

            int portNumber = 0;
            // ConnectionDeviceid must parse as a positive integer such as "3"; a name like "COM3"
            // fails TryParse. A failed parse sets portNumber to 0, so the message then reports
            // port 0 rather than the text that was entered.
            if (!int.TryParse(connectionSettings.ConnectionDeviceid, out portNumber) || portNumber <= 0)
            {
                Errors.Add($"Port {portNumber} is not valid for a COM port device");
            }
        }
    }
}
