using System;
using System.IO;
using System.Linq;
using JaltaVan.Valviza.Devices;
using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers;
using JaltaVan.Valviza.Devices.Interfacing;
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
            Assert.Subset(SpectroDevice.SupportedDevices.ToHashSet(), physical.ToHashSet());
            Assert.Equal(new[] { ConnectionDeviceClasses.ComPort, ConnectionDeviceClasses.ComPort2 }, SpectroDevice.GetSupportedCommunicationDevicesForSpectroType("X-Rite ColorI7"));
            string[] selectable = { "Simulated450Device", "SimulatedD8Device", "Color-Eye XTS", "X-Rite ColorI7", "X-Rite IVue", "X-Rite I1Pro", "Minolta CM2300d" };
            string folder = Path.Combine(Path.GetTempPath(), "drivers-" + Guid.NewGuid().ToString("N"));
            foreach (string type in SpectroDevice.SupportedDevices)
            {
                var parameters = new SpectroParameters { SpectroType = type, PlateCalRefPath = folder, ConnectionDeviceId = "250" };
                Assert.NotNull(new SpectroProvider().LoadSpectroDriver(parameters));
                if (!selectable.Contains(type))
                {
                    continue; // the other serial drivers retry for seconds; the Ci64UV SDK loads by kernel32 (Windows only)
                }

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
            string[] percent = Enumerable.Range(0, 31).Select(i => (10 + i).ToString() + ".5").ToArray();
            var rm61 = new Rm61.MeasurementData(percent, new[] { "50.1", "-2", "3" });
            Assert.Equal(0.105, rm61.Reflections[0], 6);
            Assert.Equal(0.405, rm61.Reflections[30], 6);
            Assert.Equal(new[] { 50.1, -2, 3 }, rm61.LabD6510);

            string[] ci7Reply = new[] { "12", "03", "2024", "10:00", "-1.0" }.Concat(percent.Skip(1)).ToArray();
            var ci7 = new Ci7.MeasurementData(ci7Reply, new[] { "1", "2", "3" }, ci7Reply, null);
            Assert.True(ci7.Valid && ci7.HasReflectionsSCE);
            Assert.Equal(0, ci7.Reflections[0]);
            Assert.Equal(0.115, ci7.ReflectionsSCE[1], 6);
            Assert.False(new Ci7.MeasurementData(new[] { "a", "b", "c", "d", "x" }, null, null, null).Valid);
        }

        /// <summary>A TQC Sheen reply packet is accepted only with its headers and a matching CRC32.</summary>
        [Fact]
        public void FilmApplicatorReplyPacketIsChecked()
        {
            byte[] reply = { 0xCD, 0xCD, 0x00, (byte)Enumerations.ResponsePacketTypes.GetAFAValueResponse, 2, 0x34, 0x12, 0, 0, 0, 0 };
            uint crc = 0;
            for (int i = 0; i < reply.Length - 4; i++)
            {
                crc ^= reply[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) == 1 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            BitConverter.GetBytes(crc).CopyTo(reply, reply.Length - 4);
            var packet = new CommandResponsePacket(reply);
            Assert.True(packet.ResponseIsValid);
            Assert.Equal(new byte[] { 0x34, 0x12 }, packet.PayloadData);
            reply[5] = 0x35;
            Assert.False(new CommandResponsePacket(reply).ResponseIsValid);
        }
    }
}
