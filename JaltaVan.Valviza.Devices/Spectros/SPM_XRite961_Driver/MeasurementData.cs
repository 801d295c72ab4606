/*
 * Wraps one spectrophotometer reading as ISpectroMeasurementData. The constructor parses
 * invariant-culture strings into fixed arrays, and the properties expose them on a fixed 400–700
 * nm grid with 10 nm steps. Valid depends only on whether reflectance strings were supplied; SCE
 * data and measurement properties are never provided.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRite961_Driver
{
    internal class MeasurementData : ISpectroMeasurementData
    {
        private bool _valid;
        /// <summary>
        /// The 31 slots match the grid: (700 − 400) / 10 + 1 = 31 samples.
        /// </summary>
        private double[] _reflections = new double[31];
        private MeasurementDeviceGeometry _spectroGeometry = MeasurementDeviceGeometry.Geometry_45_0;
        private double[] _labD6510 = new double[3];

        internal MeasurementData(string[] reflections, string[] lab, MeasurementDeviceGeometry spectroGeometry)
        {
            _spectroGeometry = spectroGeometry;
            if (reflections != null)
            {
                for (int i = 0; i < reflections.Length; i++)
                {
                    // Converts percent to fraction, e.g. "45.5" becomes 0.455. More than 31
                    // entries throws IndexOutOfRangeException, fewer leave trailing zeros, and
                    // unparsable text throws FormatException.
                    _reflections[i] = Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 100.0;
                }
                _valid = true;
            }
            else
            {
                _valid = false;
            }

            // Without lab the three values stay 0; lab needs at least three entries.
            if (lab != null)
            {
                _labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
                _labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
                _labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
            }

        }

        public string Name
        {
            get { return "01"; }
        }

        /// <summary>
        /// Returns the internal array itself, as LabD6510 does, so caller writes change this
        /// instance.
        /// </summary>
        public double[] Reflections
        {
            get { return _reflections; }
        }

        public int WavelengthInterval
        {
            get { return 10; }
        }

        public int StartWavelength
        {
            get { return 400; }
        }

        public int EndWavelength
        {
            get { return 700; }
        }

        public bool Valid
        {
            get { return _valid; }
        }

        public double[] LabD6510
        {
            get { return _labD6510; }
        }

        public bool HasReflectionsSCE
        {
            get { return false; }
        }

        public double[] ReflectionsSCE
        {
            get { return null; }
        }

        public Dictionary<string, string> MeasurementProperties
        {
            get { return null; }
        }

        public bool LabOnly
        {
            get { return false; }
        }

        public MeasurementDeviceGeometry SpectroGeometry
        {
            get { return _spectroGeometry; }
        }

    }
}
