/*
 * Tests the spectro drivers without instruments. It checks which models load and which can be
 * selected, how RM61 and Ci7 replies are parsed, and how a TQC Sheen reply packet and its CRC are
 * verified. Scripted RM61 and CM-2300d sessions run over a fake serial line, and a real loopback
 * TCP socket tests the LAN read. The nested Instrument class stands in for the serial device: the
 * Select helper injects it before selection and records each step's instruction text and each
 * finished event in a list. The tests then compare that list as an ordered sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using JaltaVan.Valviza.Devices;
using JaltaVan.Valviza.Devices.Communications.Lan;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers;
using JaltaVan.Valviza.Devices.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.Logging;
using Xunit;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using Ci7 = JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_CI7_Driver;
using Rm61 = JaltaVan.Valviza.Devices.Spectros.SPM_XRiteRM61_Driver;

namespace Mix2WinNext.Tests.Devices
{
    public class SpectroDriverTests
    {
        /// <summary>Every spectro model of the driver links is loaded by SpectroProvider; a physical one that finds
        /// no instrument here is not selected.</summary>
        [Fact]
        public void DriverLinksLoadTheirDriversAndReportNoInstrument()
        {
            string[] physical = { "Spectrolino", "Color-Eye XTH", "Color-Eye XTS", "X-Rite RM61", "X-Rite 961", "X-Rite ColorI7", "X-Rite IVue", "X-Rite I1Pro", "X-Rite CI64UV", "Minolta CM2300d" };
            // Assert.Subset takes the superset first, so every name in the physical list must be
            // among the supported devices. SupportedDevices may also hold more, such as the
            // simulated types.
            Assert.Subset(SpectroDevice.SupportedDevices.ToHashSet(), physical.ToHashSet());
            // The ColorI7 must offer exactly ComPort and ComPort2, in that order.
            Assert.Equal(new[] { ConnectionDeviceClasses.ComPort, ConnectionDeviceClasses.ComPort2 }, SpectroDevice.GetSupportedCommunicationDevicesForSpectroType("X-Rite ColorI7"));
            // Only these types are selected in the loop. Of them, only the simulated ones can
            // succeed here.
            string[] selectable = { "Simulated450Device", "SimulatedD8Device", "Color-Eye XTS", "X-Rite ColorI7", "X-Rite IVue", "X-Rite I1Pro", "Minolta CM2300d" };
            string folder = Path.Combine(Path.GetTempPath(), "drivers-" + Guid.NewGuid().ToString("N"));
            foreach (string type in SpectroDevice.SupportedDevices)
            {
                var parameters = new SpectroParameters { SpectroType = type, PlateCalRefPath = folder, ConnectionDeviceId = "250" };
                // A driver is loaded for every supported type, including the ones that are then
                // skipped.
                Assert.NotNull(new SpectroProvider().LoadSpectroDriver(parameters));
                if (!selectable.Contains(type))
                {
                    continue; // the other serial drivers retry for seconds; the Ci64UV SDK loads by kernel32 (Windows only)
                }

                // The flag starts as null, so if no SpectroSelected event is raised, the
                // comparison with the expected bool fails.
                bool? selected = null;
                var device = new SpectroDevice(parameters, null);
                device.SpectroSelected += (s, e) => selected = e.Success;
                device.SpectroSelect(folder);
                Assert.Equal(type.StartsWith("Simulated"), selected);
            }
        }

        /// <summary>Measurement replies: percentages become fractions, the Ci7's four leading fields are skipped
        /// and its negative values clipped, a non-numeric reply is invalid.</summary>
        [Fact]
        public void MeasurementRepliesAreParsed()
        {
            // The 31 strings run from "10.5" to "40.5", so the first reflection is 0.105 and the
            // last is 0.405 after division by 100.
            string[] percent = Enumerable.Range(0, 31).Select(i => (10 + i).ToString() + ".5").ToArray();
            // The second array is taken as Lab values unchanged; the -2 is kept negative, unlike
            // the Ci7's clipped reflections.
            var rm61 = new Rm61.MeasurementData(percent, new[] { "50.1", "-2", "3" });
            Assert.Equal(0.105, rm61.Reflections[0], 6);
            Assert.Equal(0.405, rm61.Reflections[30], 6);
            Assert.Equal(new[] { 50.1, -2, 3 }, rm61.LabD6510);

            // The four leading fields (day, month, year, time) are followed by "-1.0" and by
            // "11.5" to "40.5", which still makes 31 reflection fields. The -1.0 becomes
            // reflection 0 and is clipped to 0.
            string[] ci7Reply = new[] { "12", "03", "2024", "10:00", "-1.0" }.Concat(percent.Skip(1)).ToArray();
            // The same reply is passed as the SCE data, so ReflectionsSCE[1] comes from "11.5" and
            // equals 0.115.
            var ci7 = new Ci7.MeasurementData(ci7Reply, new[] { "1", "2", "3" }, ci7Reply, null);
            Assert.True(ci7.Valid && ci7.HasReflectionsSCE);
            Assert.Equal(0, ci7.Reflections[0]);
            Assert.Equal(0.115, ci7.ReflectionsSCE[1], 6);
            // The fifth field "x" is not a number, which makes the whole measurement invalid.
            Assert.False(new Ci7.MeasurementData(new[] { "a", "b", "c", "d", "x" }, null, null, null).Valid);
        }

        /// <summary>A TQC Sheen reply packet is accepted only with its headers and a matching CRC32.</summary>
        [Fact]
        public void FilmApplicatorReplyPacketIsChecked()
        {
            // The packet is two 0xCD header bytes, a 0x00, the response type, a 2, the two payload
            // bytes expected back, and four zero bytes that the CRC below overwrites.
            byte[] reply = { 0xCD, 0xCD, 0x00, (byte)Enumerations.ResponsePacketTypes.GetAFAValueResponse, 2, 0x34, 0x12, 0, 0, 0, 0 };
            uint crc = 0;
            // A bitwise reflected CRC with the polynomial 0xEDB88320 runs over every byte except
            // the last four. It starts from 0 and is not inverted at the end.
            for (int i = 0; i < reply.Length - 4; i++)
            {
                crc ^= reply[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) == 1 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            // BitConverter writes the CRC in the machine's byte order into the last four bytes.
            BitConverter.GetBytes(crc).CopyTo(reply, reply.Length - 4);
            var packet = new CommandResponsePacket(reply);
            Assert.True(packet.ResponseIsValid);
            Assert.Equal(new byte[] { 0x34, 0x12 }, packet.PayloadData);
            // Changing one payload byte after the CRC was written makes the packet fail the check.
            reply[5] = 0x35;
            Assert.False(new CommandResponsePacket(reply).ResponseIsValid);
        }

        /// <summary>An RM61 on its serial line: selected, calibrated on the white tile and the black mirror, and a
        /// sample measured, each step showing the driver's instruction text.</summary>
        [Fact]
        public void Rm61CalibratesAndMeasuresOverItsSerialLine()
        {
            double[] percent = Enumerable.Range(0, 31).Select(i => 40.25 + i).ToArray();
            string status = "00";
            // The fake answers each command from this table. Each SM command changes the status
            // that the ST query returns next, so the driver's polling sees the reading it waits
            // for.
            var rm61 = new Instrument(command =>
            {
                switch (command)
                {
                    case "SV": return "X-Rite RM61 V1.05<00>";
                    case "00SN": return "61001<00>";
                    case "01XD": return "00<00>"; // calibration valid
                    case "ST": return status + "<00>"; // 1 sample, 2 white, 3 black reading taken
                    case "0001SM": status = "01"; break;
                    case "0101SM": status = "02"; break;
                    case "0201SM": status = "03"; break;
                    // The 31 percentages are joined with invariant-culture decimals, so "40.25" is
                    // parsed the same in any locale.
                    case "0001GM": return string.Join(",", percent.Select(p => p.ToString(CultureInfo.InvariantCulture))) + "<00>";
                }
                return "<00>";
            });
            var events = new List<string>();
            var device = Select("X-Rite RM61", rm61, events);

            // Starting the calibration and taking two next steps covers the white tile and the
            // black mirror. The recorded instructions and the final "calibrated True" show which
            // step each call reached.
            device.SpectroStartCalibration();
            device.SpectroNextCalibrationStep();
            device.SpectroNextCalibrationStep();
            device.SpectroStartMeasurement();
            device.SpectroNextMeasurementStep();

            Assert.Equal(new[] { "selected True", "Place the RM61 on the white calibration tile and take the reading.", "Place the RM61 on the black mirror and take the reading.", "calibrated True", "Place the RM61 on the sample and take the measurement.", "measured True" }, events);
            Assert.Equal("V1.05 61001", device.SpectroFirmware + " " + device.SpectroSerialNumber);
            // Every percentage is divided by 100, for example 40.25 becomes 0.4025.
            Assert.Equal(percent.Select(p => p / 100), device.GetMeasurement().Reflections);
        }

        /// <summary>The CM-2300d's measurement in progress shows its instructions as measurement steps.</summary>
        [Fact]
        public void Cm2300dMeasurementInProgressShowsItsInstructions()
        {
            // IDR: model 13, firmware 105, serial; STR: ready, battery fine, calibration status (spot digit 2: none needed)
            var cm2300d = new Instrument(command => command == "IDR" ? "OK00,13,105,2300123\r" : "OK00,0,0,020\r");
            var events = new List<string>();
            var device = Select("Minolta CM2300d", cm2300d, events);

            device.SpectroStartMeasurement();
            device.SpectroNextMeasurementStep();

            Assert.Equal(new[] { "selected True", "Place the CM-2300d on the sample and press Next.", "Measuring, keep the CM-2300d on the sample." }, events);
            // The firmware field "105" is reported as "1.05".
            Assert.Equal("1.05 2300123", device.SpectroFirmware + " " + device.SpectroSerialNumber);
        }

        /// <summary>An RM61 whose second stored record cannot be read still lists its other stored records.</summary>
        [Fact]
        public void Rm61ListsItsStoredRecordsPastAnUnreadableOne()
        {
            var rm61 = new Instrument(command =>
            {
                switch (command)
                {
                    case "SV": return "X-Rite RM61 V1.05<00>";
                    case "00SN": return "61001<00>";
                    case "01XD": return "00<00>"; // calibration valid
                    case "GM": return "3<00>"; // three stored records
                    case "GG": return "1<00>"; // one group: A
                    case "0000102GM":
                    case "0000302GM": return "0,0,0,0,0,0,0,0,0,1<00>"; // field 9 is the group
                }
                // Any other record request ending in "02GM" gets "<05>" instead of "<00>", which
                // is how record 2 fails. All remaining commands get an empty "<00>" reply.
                return command.EndsWith("02GM") ? "<05>" : "<00>"; // record 2 cannot be read
            });
            var device = Select("X-Rite RM61", rm61, new List<string>());

            // The listing runs on a task with a 30-second limit, so a driver that hangs on the bad
            // record fails the test rather than blocking it.
            var listing = Task.Run(() => device.SpectroStoredMeasurementIDs());
            Assert.True(listing.Wait(TimeSpan.FromSeconds(30)), "the stored records are listed");
            // Records 1 and 3 keep their device numbers but are counted within group A as #1 and
            // #2. The unreadable record 2 is left out.
            Assert.Equal(new[] { "1: A/#1", "3: A/#2" }, listing.Result);
        }

        /// <summary>A DB clear and a calibration whose first stage fails (the RM61's line has dropped) each end with
        /// a failed finished event.</summary>
        [Fact]
        public void FailedFirstStageOfDbClearAndCalibrationIsReported()
        {
            var rm61 = new Instrument(command =>
            {
                switch (command)
                {
                    case "SV": return "X-Rite RM61 V1.05<00>";
                    case "00SN": return "61001<00>";
                    case "01XD": return "00<00>"; // calibration valid
                }
                return "<00>";
            });
            var events = new List<string>();
            var device = Select("X-Rite RM61", rm61, events);
            device.DBClearFinished += (s, e) => events.Add("cleared " + e.Success);

            // Disconnect only clears Connected; the fake still answers any write. So the failures
            // below come from the driver's view of the line.
            rm61.Disconnect();
            device.SpectroStartDBClear();
            device.SpectroStartCalibration();

            // Each start produces only its failed finished event; no calibration step instruction
            // is recorded.
            Assert.Equal(new[] { "selected True", "cleared False", "calibrated False" }, events);
        }

        /// <summary>A measurement stored in the CM-2300d is fetched by the name its listing gives (memory number and date).</summary>
        [Fact]
        public void Cm2300dStoredMeasurementIsFetchedByItsListedName()
        {
            // The 31 strings run from "20.5" to "50.5", so reflections 0 and 30 are 0.205 and
            // 0.505.
            string[] percent = Enumerable.Range(0, 31).Select(i => (20 + i).ToString() + ".5").ToArray();
            var cm2300d = new Instrument(command =>
            {
                switch (command)
                {
                    case "IDR": return "OK00,13,105,2300123\r";
                    case "DCR": return "OK00,1\r"; // one memory
                    case "SPR,1": return "OK00,12,3,2024,10,30,0\r"; // day, month, year, hour, minute, second
                    // The data reply carries the date and time fields, the 31 percentages, and
                    // four trailing zeros.
                    case "SVR,1": return "OK00,12,3,2024,1030," + string.Join(",", percent) + ",0,0,0,0\r";
                }
                return "OK00,0,0,020\r";
            });
            var device = Select("Minolta CM2300d", cm2300d, new List<string>());

            string[] ids = device.SpectroStoredMeasurementIDs();
            Assert.StartsWith("#1 ", Assert.Single(ids));
            // The ID string returned by the listing is passed back unchanged to fetch the
            // measurement.
            var stored = device.GetMeasurementById(ids[0]);
            Assert.Equal(0.205, stored.Reflections[0], 6);
            Assert.Equal(0.505, stored.Reflections[30], 6);
        }

        /// <summary>A LAN instrument that closes its connection: the read ends with a socket error instead of waiting forever.</summary>
        [Fact]
        public void LanReadEndsWhenTheInstrumentClosesTheConnection()
        {
            // Port 0 lets the system pick a free loopback port, which is read back from
            // LocalEndpoint below.
            var instrument = new TcpListener(IPAddress.Loopback, 0);
            instrument.Start();
            // The fake instrument closes the socket as soon as it accepts it.
            var closed = instrument.AcceptSocketAsync().ContinueWith(accepted => accepted.Result.Close());
            var lan = new TcpIp();
            lan.ConnectionParameters["connectiondeviceid"] = "localhost:" + ((IPEndPoint)instrument.LocalEndpoint).Port;
            lan.ConnectionParameters["waittime"] = "0";

            // The connect and read run on a task, so a read that never returns is caught by the
            // 30-second wait.
            var read = Task.Run(() =>
            {
                lan.Connect();
                // Waiting for the close before reading makes sure the read meets a connection the
                // other side has already ended.
                closed.Wait();
                return Record.Exception(() => lan.ReadData());
            });

            Assert.True(read.Wait(TimeSpan.FromSeconds(30)), "the read ends");
            Assert.IsType<SocketException>(read.Result);
            instrument.Stop();
        }

        /// <summary>
        /// Builds a device for a physical type with automatic port detection off, records its
        /// events into the list, and injects the fake instrument before SpectroSelect so selection
        /// talks to it. The step handlers read the device's current instruction text when each step
        /// finishes.
        /// </summary>
        private static SpectroDevice Select(string type, Instrument instrument, List<string> events)
        {
            string folder = Path.Combine(Path.GetTempPath(), "physical-" + Guid.NewGuid().ToString("N"));
            var device = new SpectroDevice(new SpectroParameters { SpectroType = type, PlateCalRefPath = folder, AutoDetectPort = false }, null);
            device.SpectroSelected += (s, e) => events.Add("selected " + e.Success);
            device.CalibrationStepFinished += (s, e) => events.Add(device.Instruction.Instruction.Description);
            device.CalibrationFinished += (s, e) => events.Add("calibrated " + e.Success);
            device.MeasurementStepFinished += (s, e) => events.Add(device.Instruction.Instruction.Description);
            device.MeasurementFinished += (s, e) => events.Add("measured " + e.Success);
            device.InjectedDevice = instrument;
            device.SpectroSelect(folder);
            return device;
        }

        /// <summary>A serial instrument: every command written gets the reply the instrument gives to it.</summary>
        private class Instrument : IConnectionDevice
        {
            private readonly Func<string, string> _reply;
            private string _dataRead = string.Empty;

            public Instrument(Func<string, string> reply) => _reply = reply;

            public ConnectionDeviceClasses DeviceClass => ConnectionDeviceClasses.ComPort;
            public AutoResetEvent ARE { get; set; }
            public bool Connected { get; private set; }
            public SortedList ConnectionParameters { get; set; } = new SortedList();
            public string DataRead => _dataRead;
            public int Timeout { set { } }
            public int Connect() { Connected = true; return 0; }
            public int Disconnect() { Connected = false; return 0; }
            /// <summary>
            /// Trailing carriage returns are trimmed before the lookup, so the reply table is keyed
            /// on the bare command. The reply is stored for the next read.
            /// </summary>
            public int WriteData(string data) { _dataRead = _reply(data.TrimEnd('\r')); return data.Length; }
            /// <summary>
            /// Each read returns the reply to the latest write; reading twice without a write
            /// returns the same text again.
            /// </summary>
            public string ReadData() => _dataRead;
            public void Flush() { }
            public void Abort() { }
            public int GetLineStatus() => 0;
            public void SetLogging(IDeviceLogger logger) { }
            public string[] GetPortNames() => new string[0];
            public int WriteDataBinary(byte[] data) => throw new NotSupportedException();
            public byte[] ReadDataBinary() => throw new NotSupportedException();
            public void Async_Poll() => throw new NotSupportedException();
        }
    }
}
