/*
 * Turns a spectrophotometer's text readings into a measurement object: 31 reflectance values
 * scaled to fractions and three Lab values divided by 100. The constructor does all parsing once.
 * The properties then return the stored arrays and a fixed spectral layout of 400 to 700 nm in 10
 * nm steps. Only the reflectance parse decides Valid.
 */
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_XRITE_VS_USB_Driver
{
    class MeasurementData:ISpectroMeasurementData
    {
        #region Private data

        private bool _valid = false;

        /// <summary>
        /// 31 slots cover 400 to 700 nm at 10 nm steps: (700 - 400) / 10 + 1 = 31.
        /// </summary>
        private double[] _reflections = new double[31];

        private double[] _labD6510 = new double[3];

        #endregion
        #region Constructor
        internal MeasurementData(string[] reflections, string[] lab)
        {
            if (reflections != null)
            {

                // A bad number format or more than 31 entries throws here and leaves _valid false.
                // Entries converted before the failure stay in the array.
                try
                {
                    // Looks like the measurements are returned as a 16 bits integers where the 100% value is: 10000
                    for (int i = 0; i < reflections.Length; i++)
                    {
                        // For example, "5000" becomes 0.5. If fewer than 31 strings are given, the
                        // remaining slots stay zero.
                        _reflections[i] = Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 10000;
                    }

                    _valid = true;

                }
                catch
                {
                    _valid = false;
                }
            }
            else
            {
                _valid = false;
            }

            // Lab parsing is outside the try, so a malformed Lab string throws out of the
            // constructor. Lab parsing does not affect Valid. "5234" gives 52.34.
            if (lab != null)
            {
                _labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture) / 100;
                _labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture) / 100;
                _labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture) / 100;
            }
        }
        #endregion        
        #region ISpecroMeasureMenmtData members

        public string Name
        {
            get { return "01"; }
        }

        public double[] Reflections
        {
            // Returns the internal array itself, so a caller's writes change this object's data.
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

        public Dictionary<String, string> MeasurementProperties
        {
            get { return null; }
        }

        public bool LabOnly
        {
            get { return false; }
        }

        public MeasurementDeviceGeometry SpectroGeometry { get { return MeasurementDeviceGeometry.Unknown; } }
        #endregion
    }
}
