using System;
using System.Collections.Generic;
using System.Globalization;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRiteDTP22_Driver
{
    /// <summary>
    /// Class containing measurement data.
    /// </summary>
    internal class MeasurementData : ISpectroMeasurementData
    {
        /// <summary>
        /// Measurement data validity.
        /// </summary>
        private bool _valid;

        /// <summary>
        /// Measurement reflections values.
        /// </summary>
        private double[] _reflections = new double[31];

        /// <summary>
        /// Measurement L*a*b* values.
        /// </summary>
        private double[] _labD6510 = { 0, 0, 0 };

        /// <summary>
        /// Initializes a new instance of the MeasurementData class.
        /// </summary>
        /// <param name="reflections">Measurement reflections data.</param>
        /// <param name="lab">Measurement lab data.</param>
        internal MeasurementData(string[] reflections, string[] lab)
        {
            // Invariant culture makes "45.5" parse the same under any system locale, regardless of
            // its decimal separator.
            CultureInfo culture = CultureInfo.InvariantCulture;

            if (null != reflections)
            {
                // Element 0 is skipped, so field n fills slot n-1. More than 32 elements throws
                // IndexOutOfRangeException; fewer leave the trailing slots at 0.
                for (int index = 1; index < reflections.Length; index++)
                {
                    _reflections[index - 1] = Convert.ToDouble(reflections[index].Trim(), culture) / 100;
                }

                // Validity depends only on reflections being present; lab data has no effect on
                // it.
                _valid = true;
            }
            else
            {
                _valid = false;
            }

            if (null != lab)
            {
                // Lab fields are read from indices 1 to 3, so a non-null array needs at least 4
                // elements. A null array leaves L*a*b* at 0, 0, 0.
                _labD6510[0] = Convert.ToDouble(lab[1].Trim(), culture);
                _labD6510[1] = Convert.ToDouble(lab[2].Trim(), culture);
                _labD6510[2] = Convert.ToDouble(lab[3].Trim(), culture);
            }
        }

        /// <summary>
        /// Gets user friendly name of spectro measurement.
        /// </summary>
        public string Name
        {
            get { return "01"; }
        }

        /// <summary>
        /// Gets an array of reflections.
        /// </summary>
        public double[] Reflections
        {
            // Returns the internal array itself, so changes made by callers affect this instance.
            get { return _reflections; }
        }

        /// <summary>
        /// Gets the distance between measurement wavelength samples.
        /// </summary>
        public int WavelengthInterval
        {
            // 400 to 700 nm in 10 nm steps gives (700 - 400) / 10 + 1 = 31 samples, matching the
            // length of the reflections array.
            get { return 10; }
        }

        /// <summary>
        /// Gets the start wavelength.
        /// </summary>
        public int StartWavelength
        {
            get { return 400; }
        }

        /// <summary>
        /// Gets the end wavelength.
        /// </summary>
        public int EndWavelength
        {
            get { return 700; }
        }

        /// <summary>
        /// Gets a value indicating whether measurement data is valid.
        /// </summary>
        public bool Valid
        {
            get { return _valid; }
        }

        /// <summary>
        /// Gets an array of CIE Lab values.
        /// </summary>
        public double[] LabD6510
        {
            get { return _labD6510; }
        }

        /// <summary>
        /// Gets a value indicating whether the reflection array is present.
        /// </summary>
        public bool HasReflectionsSCE
        {
            get { return false; }
        }

        /// <summary>
        /// Gets array containing SCE valid measurement reflections.
        /// </summary>
        public double[] ReflectionsSCE
        {
            get { return null; }
        }

        /// <summary>
        /// Gets dictionary containing all additional measurement properties.
        /// </summary>
        public Dictionary<string, string> MeasurementProperties
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether only for L*a*b* measurement was performed.
        /// </summary>
        public bool LabOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the spectro measurement geometry type.
        /// </summary>
        public MeasurementDeviceGeometry SpectroGeometry
        {
            get { return MeasurementDeviceGeometry.Default; }
        }
    }
}
