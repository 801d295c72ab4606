/*
 * Converts the float reflectance arrays given to the constructor into double arrays once, then
 * reports them with a fixed 400-700 nm, 10 nm layout. Valid depends only on the main array holding
 * exactly 31 values. SCE data is optional, and an empty SCE array is treated as absent.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRite1PRO_Driver
{
    using System.Collections.Generic;
    using System.Linq;
    using JaltaVan.Valviza.Devices.Interop;
    using JaltaVan.Valviza.Devices.Interop.Spectros;

    /// <summary>
    /// An i1Pro reflectance spot measurement: 31 reflectance factors (400-700 nm, 10 nm) as the SDK returns them.
    /// </summary>
    internal class MeasurementData : ISpectroMeasurementData
    {
        private readonly double[] _reflections;
        private readonly double[] _reflectionsSCE;

        internal MeasurementData(float[] reflections, float[] reflectionsSCE, Dictionary<string, string> measurementProperties)
        {
            // A null input stays null, which makes Valid false; an array of the wrong length is
            // kept but also reports Valid as false.
            _reflections = reflections?.Select(r => (double)r).ToArray();
            // An empty array becomes null, so HasReflectionsSCE is false for both a missing and an
            // empty SCE array.
            _reflectionsSCE = reflectionsSCE != null && reflectionsSCE.Length > 0 ? reflectionsSCE.Select(r => (double)r).ToArray() : null;
            // The dictionary is stored by reference, so later changes by the caller show through.
            MeasurementProperties = measurementProperties;
        }

        #region ISpectroMeasurementData Members
        public string Name => "01";

        public double[] Reflections => _reflections;

        public int WavelengthInterval => 10;

        public int StartWavelength => 400;

        public int EndWavelength => 700;

        public bool Valid => _reflections != null && _reflections.Length == 31;

        /// <summary>
        /// A new zeroed array is returned on each read, so writes to it are not kept.
        /// </summary>
        public double[] LabD6510 => new double[3];

        public bool HasReflectionsSCE => _reflectionsSCE != null;

        public double[] ReflectionsSCE => _reflectionsSCE;

        public Dictionary<string, string> MeasurementProperties { get; }

        public bool LabOnly => false;

        /// <summary>
        /// This stays G450 even when SCE reflections are present.
        /// </summary>
        public MeasurementDeviceGeometry SpectroGeometry => MeasurementDeviceGeometry.G450;
        #endregion
    }
}
