/*
 * Tests the calibration store in a fresh temporary folder each. ConstructActualCalibrations takes
 * the device's reported lines, a header and then one line per slot, and SyncCalibrationData
 * reconciles them with the files on disk. DiskCalibrations then holds the result, keyed by
 * aperture and UV level. A list collects log entries, and each test expects it to stay empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Spectros.SPM_DF100_Driver;
using JaltaVan.Valviza.Devices.Spectros.SPM_DF100_Driver;
using Xunit;

namespace Mix2WinNext.Tests.Devices
{
    public class Df100CalibrationStoreTests
    {
        /// <summary>The calibration state the device reports is kept on disk, reloaded, expired after
        /// MaxCalibrationHours, and dropped once the device no longer reports it.</summary>
        [Fact]
        public void CalibrationStateIsSavedReloadedAndExpires()
        {
            // A unique folder keeps runs from seeing each other's calibration files.
            string folder = Path.Combine(Path.GetTempPath(), "df100-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var log = new List<ILogEntry>();
            // header, then slot 0 = SCI (I) and slot 1 = SCE (E) of aperture S at UV level 000
            string[] deviceState = { "Pos", "RISR000", "RESR000" };

            var store = new CalibrationData(folder, "SN1", log);
            // The count of 2 equals the two slot lines that follow the header.
            store.ConstructActualCalibrations(deviceState, 2);
            store.SyncCalibrationData(true);
            // The SCI and SCE slots of aperture S at UV 000 combine into one calibration under
            // "S000", with SCE at slot 1.
            ICalibration fresh = store.DiskCalibrations["S000"];
            Assert.Equal(CalibrationScope.SciAndSce, fresh.CalibrationScope);
            Assert.Equal(1, fresh.CalPositionSce);
            Assert.False(fresh.TimeExpired);
            // Syncing wrote exactly one file for that calibration.
            Assert.Single(Directory.GetFiles(folder));

            ((Calibration)fresh).TimeStamp = DateTime.Now.AddHours(-CalibrationData.MaxCalibrationHours - 1);
            store.AddDiskCalibration(fresh);

            // A new store on the same folder and serial reloads the saved calibration from disk.
            var reloaded = new CalibrationData(folder, "SN1", log);
            reloaded.ConstructActualCalibrations(deviceState, 2);
            reloaded.SyncCalibrationData(true);
            Assert.True(reloaded.DiskCalibrations["S000"].TimeExpired);
            Assert.Contains("expired", reloaded.GetHumanReadableCalibrationStatus()["S000"]);

            // Slots the device no longer reports as calibrated make sync drop the calibration and
            // delete its file.
            reloaded.ConstructActualCalibrations(new[] { "Pos", "xxxxxxx", "xxxxxxx" }, 2);
            reloaded.SyncCalibrationData();
            Assert.Empty(reloaded.DiskCalibrations);
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Empty(log);
        }

        /// <summary>An SCE slot that the device lists before its SCI slot is paired with it into one calibration.</summary>
        [Fact]
        public void ExcludedSlotListedFirstIsPairedWithItsIncludedSlot()
        {
            string folder = Path.Combine(Path.GetTempPath(), "df100-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var log = new List<ILogEntry>();

            var store = new CalibrationData(folder, "SN2", log);
            // Reversed order: SCE at slot 0 and SCI at slot 1 must still form one calibration.
            store.ConstructActualCalibrations(new[] { "Pos", "RESR000", "RISR000" }, 2);
            store.SyncCalibrationData(true);

            ICalibration calibration = Assert.Single(store.DiskCalibrations).Value;
            Assert.Equal(CalibrationScope.SciAndSce, calibration.CalibrationScope);
            Assert.Equal(1, calibration.CalPositionSci);
            Assert.Equal(0, calibration.CalPositionSce);
            Assert.Empty(log);
        }
    }
}
