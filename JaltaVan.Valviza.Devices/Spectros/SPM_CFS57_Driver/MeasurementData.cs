namespace JaltaVan.Valviza.Devices.Spectros.SPM_CFS57_Driver
{
    using Interop;
    using Interop.Spectros;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    ///   MeasurementData class. This class is used for holding result information
    /// </summary>
    internal class MeasurementData : ISpectroMeasurementData
    {
        private readonly double[] _labD6510 = new double[3];

        /// <summary>
        /// One value per 10 nm step from 400 to 700 inclusive: (700 - 400) / 10 + 1 = 31. This must
        /// stay in step with StartWavelength, EndWavelength and WavelengthInterval.
        /// </summary>
        private readonly double[] _reflections = new double[31];

        private readonly bool _valid;

        /// <summary>
        ///   Initializes a new instance of the <see cref="MeasurementData" /> class.
        /// </summary>
        /// <param name="reflections">The reflection spectrum.</param>
        /// <param name="lab">The lab data.</param>
        internal MeasurementData(string[] reflections, string[] lab)
        {
            if (reflections != null)
            {
                for (var i = 0; i < this._reflections.Length; i++)
                {
                    // Entry 0 of the input is skipped, so reflections needs at least 32 entries or
                    // this throws. The invariant culture expects '.' as the decimal separator
                    // whatever the machine locale is. Each value is divided by 100, e.g. "45.30"
                    // becomes 0.453.
                    this._reflections[i] = Convert.ToDouble(reflections[i + 1], CultureInfo.InvariantCulture) / 100;
                }

                // Validity depends only on the reflections; missing lab data does not clear it.
                this._valid = true;
            }
            else
            {
                this._valid = false;
            }

            if (lab != null)
            {
                // Entry 0 is skipped here too, so lab needs at least 4 entries. When lab is null,
                // LabD6510 stays 0, 0, 0.
                this._labD6510[0] = Convert.ToDouble(lab[1], CultureInfo.InvariantCulture);
                this._labD6510[1] = Convert.ToDouble(lab[2], CultureInfo.InvariantCulture);
                this._labD6510[2] = Convert.ToDouble(lab[3], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        ///   Gets the name.
        /// </summary>
        /// <returns>
        ///   The name as two characters equal to the name in the profiler XML.
        /// </returns>
        public string Name
        {
            get { return "01"; }
        }

        /// <summary>
        ///   Gets the reflection spectrum.
        /// </summary>
        /// <returns>
        ///   The reflection values.
        /// </returns>
        public double[] Reflections
        {
            // This returns the stored array itself, so a caller's changes to it are seen by this
            // instance.
            get { return this._reflections; }
        }

        /// <summary>
        ///   Gets the wavelength interval.
        /// </summary>
        /// <returns>
        ///   The wavelength interval.
        /// </returns>
        public int WavelengthInterval
        {
            get { return 10; }
        }

        /// <summary>
        ///   Gets the start wavelength.
        /// </summary>
        /// <returns>
        ///   The start wavelength.
        /// </returns>
        public int StartWavelength
        {
            get { return 400; }
        }

        /// <summary>
        ///   Gets the end wavelength.
        /// </summary>
        /// <returns>
        ///   The end wavelength.
        /// </returns>
        public int EndWavelength
        {
            get { return 700; }
        }

        /// <summary>
        ///   Gets a value indicating whether this result is valid.
        /// </summary>
        /// <returns>
        ///   True when valid, otherwise false.
        /// </returns>
        public bool Valid
        {
            get { return this._valid; }
        }

        /// <summary>
        ///   Gets the L*a*b* D65 10 values.
        /// </summary>
        /// <returns>
        ///   The L*a*b* D65 10 values.
        /// </returns>
        public double[] LabD6510
        {
            get { return this._labD6510; }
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
            get { return MeasurementDeviceGeometry.d0_45; }
        }
    }
}
