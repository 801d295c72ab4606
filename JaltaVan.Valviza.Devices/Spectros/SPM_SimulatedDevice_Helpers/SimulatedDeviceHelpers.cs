using System.Collections.Generic;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_SimulatedDevice_Helpers
{
    /// <summary>
    /// A measurement of a simulated spectro: reflections (400-700 nm), optional SCE reflections and Lab D65/10.
    /// </summary>
    public class TestMeasurement : ISpectroMeasurementData
    {
        public string Name { get; set; } = "0";

        public double[] Reflections { get; set; }

        public double[] ReflectionsSCE { get; set; }

        public double[] LabD6510 { get; set; }

        /// <summary>
        /// Integer division of the 300 nm span by the gaps between points: 31 values give 10 nm, 16
        /// give 20 nm. Null or a single value gives 0.
        /// </summary>
        public int WavelengthInterval { get { return this.Reflections != null && this.Reflections.Length > 1 ? 300 / (this.Reflections.Length - 1) : 0; } }

        public int StartWavelength { get { return 400; } }

        public int EndWavelength { get { return 700; } }

        public bool Valid { get { return this.Reflections != null; } }

        public bool HasReflectionsSCE { get { return this.ReflectionsSCE != null; } }

        public Dictionary<string, string> MeasurementProperties { get; } = new Dictionary<string, string>();

        public bool LabOnly { get { return false; } }

        /// <summary>
        /// The geometry follows only from whether SCE reflections are present.
        /// </summary>
        public MeasurementDeviceGeometry SpectroGeometry { get { return this.HasReflectionsSCE ? MeasurementDeviceGeometry.GD8 : MeasurementDeviceGeometry.G450; } }
    }

    /// <summary>
    /// The built-in measurements the simulated spectros return when their csv file is missing (a neutral light grey),
    /// and the ones they return when a csv line cannot be read (all zero).
    /// </summary>
    public static class DefaultReflectionsSimulatedDevices
    {
        /// <summary>
        /// Both default arrays hold 31 values, one per 10 nm from 400 to 700 nm, so
        /// WavelengthInterval reports 10 for them.
        /// </summary>
        public static readonly double[] DefaultReflection = { 0.52, 0.55, 0.57, 0.58, 0.59, 0.60, 0.60, 0.61, 0.61, 0.61, 0.62, 0.62, 0.62, 0.62, 0.63, 0.63, 0.63, 0.63, 0.64, 0.64, 0.64, 0.64, 0.65, 0.65, 0.65, 0.65, 0.66, 0.66, 0.66, 0.66, 0.67 };

        public static readonly double[] DefaultReflectionSCE = { 0.48, 0.51, 0.53, 0.54, 0.55, 0.56, 0.56, 0.57, 0.57, 0.57, 0.58, 0.58, 0.58, 0.58, 0.59, 0.59, 0.59, 0.59, 0.60, 0.60, 0.60, 0.60, 0.61, 0.61, 0.61, 0.61, 0.62, 0.62, 0.62, 0.62, 0.63 };

        /// <summary>
        /// Zero-filled, with the same 31-point length as the defaults.
        /// </summary>
        public static readonly double[] ErrorDefaultReflection = new double[31];

        public static readonly double[] ErrorDefaultReflectionSCE = new double[31];

        public static readonly double[] DefaultLab6510 = { 82.50, 0.10, 3.20 };
    }
}
