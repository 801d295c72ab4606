/*
 * Drives a virtual film applicator through selection, hardware initialization and a full run, and
 * checks the verdicts of a settings validator. The run test builds and selects a simulated spectro
 * first, because the applicator takes that spectro in its constructor and its run makes the
 * spectro raise a measurement event. All event handlers append to one shared list, so the order of
 * selection, initialization, measurement and run end is asserted as a single sequence. The nested
 * Settings class implements all four settings interfaces and returns itself for each sub-setting,
 * so one object supplies every value both tests read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaltaVan.Valviza.Devices;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;
using Valviza.Interop;
using Xunit;
using static JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Enumerations;

namespace Mix2WinNext.Tests.Devices
{
    public class FilmApplicatorRunTests
    {
        /// <summary>Select the virtual TQC Sheen film applicator, initialize its hardware and run a film to the end;
        /// the run has the spectro measure the applied film. Its status is read before and after the run.</summary>
        [Fact]
        public void VirtualApplicatorRunsAFilm()
        {
            // A fresh folder per run under the temp path keeps logs and calibration files of
            // earlier runs out of this one.
            string logPath = Path.Combine(Path.GetTempPath(), "fa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logPath);
            var spectro = new SpectroDevice(new SpectroParameters { SpectroType = "Simulated450Device", PlateCalRefPath = logPath }, null);
            // The spectro is selected before the applicator is built, so it is already usable when
            // the run asks it to measure.
            spectro.SpectroSelect(logPath);
            var device = new FilmApplicatorDevice(new Settings(), spectro);
            var events = new List<string>();
            spectro.MeasurementFinished += (s, e) => events.Add("measured " + e.Success);
            device.DeviceSelected += (s, e) => events.Add("selected " + e.Success);
            device.InitializeFinished += (s, e) => events.Add("initialized " + e.Success);
            device.RunFinished += (s, e) => events.Add("run " + e.Success);

            device.DeviceSelect(logPath);
            device.DeviceStartHardwareInitialization();
            // One initialization step is enough for the virtual driver to become Operational, as
            // the next assertion expects.
            device.DeviceNextHardwareInitializationStep();
            Assert.Equal(DeviceOperationalStates.Operational, device.DeviceOperationalState(false));
            var before = device.GetDeviceStatus().StatusLines;
            device.DeviceStartRun();
            // At most ten steps are taken; the loop stops as soon as "run True" is recorded. If
            // the run never finishes, the sequence assertion below fails instead of the test
            // looping forever.
            for (int step = 0; step < 10 && !events.Contains("run True"); step++)
            {
                device.DeviceNextRunStep();
            }

            // The spectro's "measured True" must come before "run True", so the measurement has to
            // finish inside the run.
            Assert.Equal(new[] { "selected True", "initialized True", "measured True", "run True" }, events);
            var after = device.GetDeviceStatus().StatusLines;
            foreach (var status in new[] { before, after })
            {
                Assert.Equal(new byte[] { 0, 1 }, status.Keys); // the main board and the heated bed, each read once
                // Index 1 is the heated bed's entry, and its first line reports an Ok status both
                // before and after the run.
                Assert.Equal("Status is Ok.", status[1][0]);
            }

            // The run goes from RunStartPositionMuMeter 10000 to RunStopPositionMuMeter 300000,
            // yet the status read afterwards still reports position 0, with AutoReturn set to On
            // in Settings.
            Assert.Contains("Position is 0 mm", after[0]);
        }

        [Fact]
        public void ValidatorRefusesOutOfRangeSettings()
        {
            var validator = new SettingsValidator();
            // The two assertions show what the return value means: false for the default Settings,
            // and true for the altered ones that leave errors behind.
            Assert.False(validator.ValidateSettings(new Settings()));

            // Five values are changed from the defaults: a stop position of 5000 below the start
            // of 10000, a speed of 999, a temperature of 126, an auto shutoff of 30 minutes and a
            // connection id of "0". Each one adds one entry to Errors, giving the count of 5.
            var settings = new Settings { RunStopPositionMuMeter = 5000, RunSpeedMuMeterPerSecond = 999, Temperature = 126, AutoShutoff = TimeSpan.FromMinutes(30), ConnectionDeviceid = "0" };
            Assert.True(validator.ValidateSettings(settings));
            Assert.Equal(5, validator.Errors.Count);
        }

        /// <summary>
        /// The sub-setting properties return this same object, so a change to any property here is
        /// seen through every interface.
        /// </summary>
        private class Settings : IFilmApplicatorSettings, IRunSettings, IHeatedBedSettings, IConnectionSettings
        {
            public LogLevel LogLevel { get; set; } = LogLevel.Trace;
            public string LogFolder { get; set; }
            /// <summary>
            /// The virtual driver type lets the run complete with no hardware attached.
            /// </summary>
            public FilmApplicatorDeviceTypes DeviceType { get; set; } = FilmApplicatorDeviceTypes.TqcSheenAutomaticFilmApplicatorStandardVirtualDriver;
            public IHeatedBedSettings HeatedBedSettings => this;
            public IRunSettings RunSettings => this;
            public IConnectionSettings ConnectionSettings => this;
            public int RunStartPositionMuMeter { get; set; } = 10000;
            public int RunStopPositionMuMeter { get; set; } = 300000;
            public int RunSpeedMuMeterPerSecond { get; set; } = 50000;
            public int JogSpeedLeftToRightMuMeterPerSecond { get; set; } = 100000;
            public int JogSpeedRightToLeftMuMeterPerSecond { get; set; } = 100000;
            public OperationalStates AutoReturn { get; set; } = OperationalStates.On;
            public VacuumStates VacuumState { get; set; } = VacuumStates.On;
            public int Temperature { get; set; } = 40;
            public TimeSpan AutoShutoff { get; set; } = TimeSpan.FromHours(2);
            public OperationalStates State { get; set; } = OperationalStates.Off;
            public ParameterEnumerations.ConnectionDeviceClasses ConnectionDevice { get; set; } = ParameterEnumerations.ConnectionDeviceClasses.ComPort;
            public string ConnectionDeviceid { get; set; } = "1";
            public bool AutoDetectPort { get; set; }
            public int ConnectionTrials { get; set; } = 1;
        }
    }
}
