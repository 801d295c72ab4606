/*
 * Holds one spectral measurement parsed from text fields: SCI and optional SCE reflectance curves,
 * three Lab values, gloss and a property map. The constructor converts and scales everything once.
 * The properties then only return the stored values or fixed constants describing a 400-700 nm
 * range in 10 nm steps and 0/45 geometry.
 */
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_DF100_Driver
{
    internal class MeasurementData : ISpectroMeasurementData
    {
        /// <summary>
        /// 31 slots, one per 10 nm step from 400 to 700 nm, left at zero when the input is
        /// rejected.
        /// </summary>
        private double[] _reflectionsSCI = new double[31];
        private double[] _labD6510 = new double[3];
        private double _gloss;
        private bool _valid;
        private double[] _reflectionsSCE = new double[31];
        private bool _hasreflectionsSCE;
        

        private Dictionary<string, string> _measurementproperties;

        /// <summary>
        /// Any numeric text that does not parse under the invariant culture throws FormatException
        /// out of the constructor.
        /// </summary>
        internal MeasurementData(string[] reflectionsSCI, string[] reflectionsSCE, string[] lab, string gloss, double[] _scaleSCI, double[] _scaleSCE,  Dictionary<string, string> MeasProps)
        {
            _measurementproperties = null;

            if (MeasProps != null)
            {
                _measurementproperties  = MeasProps;
            }

            // Both the raw values and the scale factors need exactly 40 entries; anything else
            // leaves the SCI curve zeroed and Valid false.
            if (reflectionsSCI != null && _scaleSCI != null && reflectionsSCI.Length == 40 && _scaleSCI.Length == 40)
            {
                // Copies entries 4 through 34 (31 values), dropping the first 4 and the last 5.
                // Each value is raw/100 times the scale at the same index, e.g. raw 85.5 with
                // scale 1.0 gives 0.855.
                for (var p = 4; p < (reflectionsSCI.Length) - 5; p++)
                {
                  _reflectionsSCI[p - 4] = 0.01 * Convert.ToDouble(reflectionsSCI[p], CultureInfo.InvariantCulture) * _scaleSCI[p];
                }

                _valid = true;
            }
            else
            {
                _valid = false;

            }

            _hasreflectionsSCE = false;
            // SCE is optional and does not affect Valid; only HasReflectionsSCE records whether it
            // was filled.
            if (reflectionsSCE != null && _scaleSCE != null && reflectionsSCE.Length == 40 && _scaleSCE.Length == 40)
            {
                for (var p = 4; p < (reflectionsSCE.Length) - 5; p++)
                {
                    _reflectionsSCE[p - 4] = 0.01 * Convert.ToDouble(reflectionsSCE[p], CultureInfo.InvariantCulture) * _scaleSCE[p];
                }
                _hasreflectionsSCE = true;
            }

            // A missing gloss leaves the value at 0.
            if (gloss != null)
            {
                _gloss = Convert.ToDouble(gloss, CultureInfo.InvariantCulture);
            }

            // Lab values are used only when exactly three are given; otherwise all three stay 0.
            if (lab != null && lab.Length == 3)
            {
                _labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
                _labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
                _labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
            }
        }

        public string Name => "01";

        public double[] Reflections => _reflectionsSCI;

        public double Gloss => _gloss;

        public int WavelengthInterval => 10;

        public int StartWavelength => 400;

        public int EndWavelength => 700;

        public bool Valid => _valid;


        public double[] LabD6510 => _labD6510;


        public bool HasReflectionsSCE => _hasreflectionsSCE;

        public double[] ReflectionsSCE => _reflectionsSCE;


        public Dictionary<string, string> MeasurementProperties => _measurementproperties;

        public bool LabOnly => false;

        public MeasurementDeviceGeometry SpectroGeometry => MeasurementDeviceGeometry.D0_45;
    }
}
