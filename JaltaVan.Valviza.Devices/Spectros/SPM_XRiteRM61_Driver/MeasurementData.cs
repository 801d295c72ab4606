/*
 * Holds one parsed measurement. The constructor turns reflectance and Lab strings into doubles,
 * and the interface getters return those arrays or fixed answers. Reflectances are read as
 * percentages and scaled to fractions, while Lab values are kept as given. Validity depends only
 * on whether reflectance text was supplied.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRiteRM61_Driver
{
    internal class MeasurementData : JaltaVan.Valviza.Devices.Interop.Spectros.ISpectroMeasurementData
    {
        private bool _valid;
        /// <summary>
        /// The 31 slots cover 400 to 700 nm at 10 nm steps: (700 - 400) / 10 + 1 = 31. Callers must
        /// pass at most 31 values; with fewer, the remaining slots stay 0.
        /// </summary>
        private double[] _reflections = new double[31];
        private double[] _labD6510 = new double[3];

        internal MeasurementData(string[] reflections, string[] lab)
        {
            if (reflections != null)
            {
                for (int w = 0; w < reflections.Length; w++)
                {
                    // The invariant culture makes '.' the decimal separator whatever the machine's
                    // locale. For example, "85.5" parses to 85.5, which becomes 0.855 after
                    // dividing by 100.
                    _reflections[w] = System.Convert.ToDouble(reflections[w], System.Globalization.CultureInfo.InvariantCulture) / 100;
                }
                // Any non-null array marks the data valid, even an empty one, which leaves all 31
                // values at 0.
                _valid = true;
            }
            else
            {
                _valid = false;
            }
            // With a null lab the three values stay 0. Otherwise lab must hold at least three
            // entries, and any beyond the third are ignored.
            if (lab != null)
            {
                _labD6510[0] = System.Convert.ToDouble(lab[0], System.Globalization.CultureInfo.InvariantCulture);
                _labD6510[1] = System.Convert.ToDouble(lab[1], System.Globalization.CultureInfo.InvariantCulture);
                _labD6510[2] = System.Convert.ToDouble(lab[2], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #region ISpectroMeasurementData Members
        public string Name
        {
            // Every instance reports the same fixed name, whatever was parsed.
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

        public System.Collections.Generic.Dictionary<string, string> MeasurementProperties
        {
            get { return null; }
        }

        public bool LabOnly
        {
            get { return false; }
        }

        public JaltaVan.Valviza.Devices.Interop.MeasurementDeviceGeometry SpectroGeometry
        {
            get { return Interop.MeasurementDeviceGeometry.Sphere8Diffuse; }
        }
        #endregion
    }
}
