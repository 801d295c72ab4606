/*
 * Holds one measurement parsed from strings: up to 36 reflectance values and three Lab values,
 * converted with the invariant culture, exposed through ISpectroMeasurementData. The wavelength
 * range is fixed at 380 to 730 nm in 10 nm steps. Valid depends only on whether reflection strings
 * were supplied.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMSpectrolino_Driver
{
    class MeasurementData : ISpectroMeasurementData
    {
        private bool _valid;
        /// <summary>
        /// The 36 slots match the fixed range: (730 - 380) / 10 + 1 = 36. Slots that a shorter
        /// input leaves unfilled stay 0.
        /// </summary>
        private Double[] _reflections = new Double[36];
        private Double[] _labD6510 = new Double[3];

        internal MeasurementData(String[] reflections, String[] lab)
        {
            if (reflections != null)
            {
                // An input with more than 36 strings throws IndexOutOfRangeException.
                for (int i = 0; i < reflections.Length; i++)
                {
                    // With the invariant culture, "0.5" parses the same on any machine locale.
                    _reflections[i] = Convert.ToDouble(reflections[i], System.Globalization.CultureInfo.InvariantCulture);
                }
                _valid = true;
            }
            else
            {
                _valid = false;
            }

            // A null lab leaves all three values at 0 and does not change Valid. A non-null lab
            // needs at least three entries.
            if (lab != null)
            {
                _labD6510[0] = Convert.ToDouble(lab[0], System.Globalization.CultureInfo.InvariantCulture);
                _labD6510[1] = Convert.ToDouble(lab[1], System.Globalization.CultureInfo.InvariantCulture);
                _labD6510[2] = Convert.ToDouble(lab[2], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public String Name
        {
            get { return "01"; }
        }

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
            get { return 380; }
        }

        public int EndWavelength
        {
            get { return 730; }
        }

        public Boolean Valid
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
            // Matches HasReflectionsSCE being false.
            get { return null; }
        }

        #region ISpectroMeasurementData Members


        public Dictionary<string, string> MeasurementProperties
        {
            // Callers receive null, not an empty dictionary.
            get { return null; }
        }

        #endregion

        public bool LabOnly
        {
            get
            {
                return false;
            }
        }

        public MeasurementDeviceGeometry SpectroGeometry
        {
            get
            {
                return MeasurementDeviceGeometry.undefined;
            }
        }
    }
}
