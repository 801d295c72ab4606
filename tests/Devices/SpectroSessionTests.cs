/*
 * Runs a select, calibrate and measure session on each simulated spectro type, and checks where
 * its reflectance comes from. The first measurement is taken before any csv file exists and must
 * equal the built-in defaults. A csv file is then written into the plate-calibration folder and a
 * direct measurement must return its values. Success events, the SCE set (only for the D8 type)
 * and the log file named from type and serial number are checked as well.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using JaltaVan.Valviza.Devices;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Spectros.SPM_SimulatedDevice_Helpers;
using Xunit;

namespace Mix2WinNext.Tests.Devices
{
    public class SpectroSessionTests
    {
        /// <summary>Select, calibrate and measure on a simulated spectro; the reflectance comes from its csv file
        /// in the plate-calibration folder, or from the built-in defaults when the file is missing.</summary>
        [Theory]
        [InlineData("Simulated450Device", "Simulated450.csv", 1)]
        [InlineData("SimulatedD8Device", "SimulatedD8.csv", 2)]
        public void SimulatedSpectroSession(string spectroType, string csvName, int sets)
        {
            string folder = Path.Combine(Path.GetTempPath(), "spectro-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The serial number "1" becomes part of the log file name checked at the end, for
            // example "Simulated450Device_1.log".
            var parameters = new SpectroParameters { SpectroType = spectroType, PlateCalRefPath = folder, SpectroSerialNumber = "1" };
            var device = new SpectroDevice(parameters, null);
            bool? selected = null, calibrated = null, measured = null;
            device.SpectroSelected += (s, e) => selected = e.Success;
            device.CalibrationFinished += (s, e) => calibrated = e.Success;
            device.MeasurementFinished += (s, e) => measured = e.Success;

            device.SpectroSelect(folder);
            device.SpectroStartCalibration();
            device.SpectroStartMeasurement();
            // No csv file exists yet, so this measurement holds the built-in default reflections.
            var defaults = device.GetMeasurement();

            // percentages (P), the Lab marker (L) and the last three values being Lab D65/10
            double[] percent = Enumerable.Range(0, 31 * sets).Select(i => 20.0 + i).ToArray();
            File.WriteAllText(Path.Combine(folder, csvName), "P," + string.Join(",", percent.Select(p => p.ToString(CultureInfo.InvariantCulture))) + ",L,50,1,-2");
            device.SpectroStartMeasurementDirect();
            var fromFile = device.GetMeasurement();

            Assert.True(selected == true && calibrated == true && measured == true);
            Assert.Equal(DefaultReflectionsSimulatedDevices.DefaultReflection, defaults.Reflections);
            Assert.Equal(sets == 2 ? DefaultReflectionsSimulatedDevices.DefaultReflectionSCE : null, defaults.ReflectionsSCE);
            // Each percentage is divided by 100, for example 20 becomes 0.2. For the D8 type, the
            // SCE set starts at 51, which gives 0.51.
            Assert.Equal(percent.Take(31).Select(p => p / 100), fromFile.Reflections);
            Assert.Equal(sets == 2 ? percent.Skip(31).Select(p => p / 100).ToArray() : null, fromFile.ReflectionsSCE);
            Assert.Equal(new[] { 50.0, 1, -2 }, fromFile.LabD6510);
            Assert.True(File.Exists(Path.Combine(folder, spectroType + "_1.log")));
        }
    }
}
