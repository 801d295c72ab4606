/*
 * Holds one spectral reading parsed from text: 40 reflection values and three Lab values, exposed
 * through ISpectroMeasurementData with a fixed range of 360 to 750 in steps of 10. The constructor
 * does all the parsing with the invariant culture, so numbers must use '.' as the decimal
 * separator. The properties only return the stored arrays or constants. Valid depends only on
 * whether reflection strings were supplied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;


namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCE2180_Driver
{
    internal class MeasurementData : ISpectroMeasurementData
    {
        bool _valid;
        /// <summary>
        /// Sized 40 to match the wavelength properties: (750 - 360) / 10 + 1 = 40 values.
        /// </summary>
        double[] _reflections= new double[40];
        /// <summary>
        /// Stays all zeros when the constructor gets a null lab array.
        /// </summary>
        double[] _labD6510= new double[3];


        /// <summary>
        /// Create.
        /// </summary>
        internal MeasurementData(string[] reflections, string[] lab)
        {
            // Only the first 40 strings are read, and extra entries are ignored. A shorter array
            // throws IndexOutOfRangeException, and a non-numeric entry throws FormatException.
            if (reflections != null)
            {
                for (int i = 0; i < _reflections.Length; i++)
                {
                    // Input is in percent, so "87.5" is stored as 0.875.
                    _reflections[i] = Convert.ToDouble(reflections[i], CultureInfo.InvariantCulture) / 100.0;
                }
                _valid = true;
            }
            else
            {
                _valid = false;
            }
            // A null lab array leaves the three values at zero and has no effect on Valid.
            if (lab != null)
            {
                _labD6510[0] = Convert.ToDouble(lab[0], CultureInfo.InvariantCulture);
                _labD6510[1] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
                _labD6510[2] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Name of measurement.
        /// </summary>
		public string Name
		{
			get { return "01"; }
		}


        /// <summary>
        /// Reflections.
        /// </summary>
		public double[] Reflections
		{
			// Returns the internal array itself, so a caller that changes its elements changes
			// what later reads return.
			get { return this._reflections; }
		}


        /// <summary>
        /// WavelengthInterval.
        /// </summary>
        public int WavelengthInterval
        {
            get { return 10; }
        }


        /// <summary>
        /// StartWavelength.
        /// </summary>
        public int StartWavelength
        {
            get { return 360; }
        }


        /// <summary>
        /// EndWavelength.
        /// </summary>
        public int EndWavelength
        {
            get { return 750; }
        }


        /// <summary>
        /// Valid.
        /// </summary>
		public bool Valid
		{
			get{ return _valid;}
		}


        /// <summary>
        /// LabD6510.
        /// </summary>
		public double[] LabD6510
		{
			get{ return _labD6510;}
		}


        /// <summary>
        /// Not supported.
        /// </summary>
		public bool HasReflectionsSCE
		{
		    get { return false; }
		}


        /// <summary>
        /// Not supported.
        /// </summary>
        public double[] ReflectionsSCE
		{
			get{ return null;}
		}


        /// <summary>
        /// Not supported.
        /// </summary>
        public Dictionary<string, string> MeasurementProperties
        {
            get { return null; }
        }


        /// <summary>
        /// Not supported.
        /// </summary>
		public bool LabOnly
		{
			get{ return false;}
		}


        /// <summary>
        /// Not supported.
        /// </summary>
        public MeasurementDeviceGeometry SpectroGeometry
        {
            get { return MeasurementDeviceGeometry.d45_0; }
        }
	}
}
