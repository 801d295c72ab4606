/*
 * Describes one Byk reading with a fixed 400 to 700 nm range and D8 geometry. The wavelength step
 * follows the reflection count: 16 values give 20 nm steps (400 + 15 × 20 = 700), and any larger
 * count gives 10 nm.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using JaltaVan.Valviza.Devices.Interop;
    using JaltaVan.Valviza.Devices.Interop.Spectros;
    using System.Collections.Generic;

    public class BykMeasurement : ISpectroMeasurementData
    {
        public int EndWavelength => 700;

        /// <summary>
        /// Reads the array directly, so ReflectionsSCE must not be null; the driver always sets it
        /// to an empty array, which makes this false.
        /// </summary>
        public bool HasReflectionsSCE => this.ReflectionsSCE.Length != 0;

        public double[] LabD6510 { get; set; }

        public bool LabOnly => false;

        public Dictionary<string, string> MeasurementProperties => new Dictionary<string, string>();

        public string Name { get; set; }

        public double[] Reflections { get; set; }

        public double[] ReflectionsSCE { get; set; }

        public MeasurementDeviceGeometry SpectroGeometry => MeasurementDeviceGeometry.D8;

        public int StartWavelength => 400;

        public bool Valid => true;

        /// <summary>
        /// The byk device has two modes, one result has 16 reflections and the other mode has 30.
        /// </summary>
        public int WavelengthInterval => this.Reflections.Length <= 16 ? 20 : 10;
    }
}
