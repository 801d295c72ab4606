/*
 * Holds one spectral reading built from device text. The constructor parses reflectance strings
 * into fractions and optional Lab strings into numbers. The properties expose those values
 * together with fixed wavelength metadata. Valid depends only on whether reflectance strings were
 * supplied, and Lab values stay at zero when none are given. The array properties return the
 * internal arrays themselves, not copies, so callers share them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTH_Driver
{
    internal class MeasurementData : ISpectroMeasurementData
    {
        bool _valid;

        // Reflectance data
        double[] _reflections = new double[40];
        
        // Lab data
        double[] _labD6510 = new double[3];

        internal MeasurementData(string[] reflections, string[] lab)
        {

            // If valid measurement data
            if (reflections != null)
            {
                // Only the first 40 strings are read, so the input must hold at least that many;
                // any extra entries are ignored.
                for (int i = 0; i < _reflections.Length; ++i)
                {
                    // Device values are percentages parsed with the invariant culture, so "." is
                    // the decimal separator; for example "45.2" becomes 0.452.
                    _reflections[i] = Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 100.0;
                }
                _valid = true;
            }
            else
            {
                _valid = false;
            }

            // Lab measurement values
            if (lab != null)
            {
                // Lab is read independently of reflectance, so an instance can carry Lab values
                // while Valid is false.
                _labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
                _labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
                _labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
            }
        }

        #region ISpectroMeasurementData Members

        public string Name
        {
            get
            {
                return "01";
            }
        }

        public double[] Reflections
        {
            get
            {
                return _reflections;
            }
        }

        public int WavelengthInterval
        {
            get
            {
                return 10;
            }
        }

        public int StartWavelength
        {
            get
            {
                return 360;
            }
        }

        public int EndWavelength
        {
            get
            {
                return 750;
            }
        }

        public bool Valid
        {
            get
            {
                return _valid;
            }
        }

        public double[] LabD6510
        {
            get
            {
                return _labD6510;
            }
        }

        public bool HasReflectionsSCE
        {
            get
            {
                return false;
            }
        }

        public double[] ReflectionsSCE
        {
            get
            {
                return null;
            }
        }

        public Dictionary<string, string> MeasurementProperties
        {
            get
            {
                return null;
            }
        }

        public bool LabOnly
        {
            get
            {
                return false;
            }
        }

        
        public Interop.MeasurementDeviceGeometry SpectroGeometry
        {
            get{
                return Interop.MeasurementDeviceGeometry.Di8;
            }
        }
        #endregion
    }
}
