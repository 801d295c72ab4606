namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.VALTETIA.Acropolis.Interfacing;

    /// <summary>
    /// Information concerning a list of colors
    /// </summary>
    public class ReflectionsInfo
    {
        /// <summary>
        /// The start wavelength
        /// </summary>
        private int _startWavelength;

        /// <summary>
        /// The wavelength interval
        /// </summary>
        private int _wavelengthInterval;

        /// <summary>
        /// The wavelength count
        /// </summary>
        private int _wavelengthCount;

        /// <summary>
        /// The reflections
        /// </summary>
        private double[] _reflections;

        /// <summary>
        /// The gloss correction
        /// </summary>
        private double _glossCorrection;

        /// <summary>
        /// The gloss corrected
        /// </summary>
        private bool _glossCorrected;

        /// <summary>
        /// The reflections SCE
        /// </summary>
        private double[] _reflectionsSCE;

        /// <summary>
        /// The has reflections SCE
        /// </summary>
        private bool _hasreflectionsSCE;

        /// <summary>
        /// The _MeasurementProperties
        /// </summary>
        private Dictionary<string, string> _measurementproperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionsInfo" /> class.
        /// </summary>
        public ReflectionsInfo()
        {
            // Only LabD6510 is allocated here, as three zeros. Reflection stays null and
            // WavelengthCount stays 0, so ToString prints only the header.
            this.LabD6510 = new double[3];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionsInfo" /> class.
        /// </summary>
        /// <param name="startWavelength">
        /// The start wavelength.
        /// </param>
        /// <param name="wavelengthInterval">
        /// The wavelength interval.
        /// </param>
        /// <param name="wavelengthCount">
        /// The wavelength count.
        /// </param>
        /// <param name="reflections">
        /// The reflections.
        /// </param>
        /// <param name="glossCorrection">Gloss correction</param>
        /// <param name="glossCorrected">Gloss corrected</param>
        public ReflectionsInfo(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflections, double glossCorrection = 0, bool glossCorrected = false)
            : this(startWavelength, wavelengthInterval, wavelengthCount, reflections, null, glossCorrection, glossCorrected)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionsInfo" /> class.
        /// </summary>
        /// <param name="startWavelength">The start wavelength.</param>
        /// <param name="wavelengthInterval">The wavelength interval.</param>
        /// <param name="wavelengthCount">The wavelength count.</param>
        /// <param name="reflections">The reflections.</param>
        /// <param name="reflectionsSCE">The reflections SCE.</param>
        /// <param name="glossCorrection">Gloss Correction</param>
        /// <param name="glossCorrected">Gloss Corrected</param>
        public ReflectionsInfo(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflections, double[] reflectionsSCE, double glossCorrection = 0, bool glossCorrected = false)
        {
            // LabD6510 is allocated here and in the default constructor. The IMeasurementData
            // constructor leaves it null.
            this.LabD6510 = new double[3];
            this.SetStartWavelength(startWavelength);
            this.SetWavelengthInterval(wavelengthInterval);
            // The count is stored as given and is not checked against reflections.Length. ToString
            // reads that many entries, so a count larger than the array makes it throw.
            this.SetWavelengthCount(wavelengthCount);
            // The array is kept by reference. ApplyGlossCorrection changes it in place, so the
            // caller's array changes too.
            this.SetReflections(reflections);
            // A null or empty array leaves HasReflectionsSCE false.
            this.SetReflectionsSCE(reflectionsSCE);

            // Passing glossCorrected true makes ApplyGlossCorrection do nothing, even when
            // glossCorrection is not zero.
            this.GlossCorrected = glossCorrected;
            this.GlossCorrection = glossCorrection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionsInfo" /> class.
        /// </summary>
        /// <param name="measurement">
        /// The measurement.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The parameter measurement is null.
        /// </exception>
        internal ReflectionsInfo(IMeasurementData measurement)
        {
            if (measurement == null)
            {
                throw new ArgumentNullException("measurement");
            }

            this.SetStartWavelength(measurement.StartWavelength);
            this.SetWavelengthInterval(measurement.WavelengthInterval);
            // The count is taken from the array itself, so ToString here never reads past the end.
            this.SetWavelengthCount(measurement.Reflections.Length);
            this.SetReflections(measurement.Reflections);
            // SCE data is taken only when the measurement reports it. Otherwise HasReflectionsSCE
            // is false.
            if (measurement.HasReflectionsSCE)
            {
                this.SetReflectionsSCE(measurement.ReflectionsSCE);
            }
            else
            {
                this.SetReflectionsSCE(null);
            }

            // A null dictionary leaves MeasurementProperties null. Gloss values stay 0 and false,
            // and LabD6510 stays null.
            this.SetMeasProperties(measurement.MeasurementProperties);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionsInfo" /> class.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        public ReflectionsInfo(ReflectionsInfo source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.SetStartWavelength(source.StartWavelength);
            this.SetWavelengthInterval(source.WavelengthInterval);

            // A null source Reflection leaves this copy with a null Reflection and a count of 0.
            if (source.Reflection != null)
            {
                this.SetWavelengthCount(source.Reflection.Length);
                // The clone keeps ApplyGlossCorrection on this copy from altering the source's
                // values.
                this.SetReflections((double[])source.Reflection.Clone());
            }

            // Only the wavelengths, Reflection and LabD6510 are copied. The copy has
            // HasReflectionsSCE false, GlossCorrection 0, GlossCorrected false and null
            // MeasurementProperties.
            this.LabD6510 = source.LabD6510 == null ? null : (double[])source.LabD6510.Clone();
        }

        /// <summary>
        /// Gets the start wavelength.
        /// </summary>
        /// <value>
        /// The start wavelength.
        /// </value>
        public int StartWavelength
        {
            get
            {
                return this._startWavelength;
            }
        }

        /// <summary>
        /// Gets the wavelength interval.
        /// </summary>
        /// <value>
        /// The wavelength interval.
        /// </value>
        public int WavelengthInterval
        {
            get
            {
                return this._wavelengthInterval;
            }
        }

        /// <summary>
        /// Gets the wavelength count.
        /// </summary>
        /// <value>
        /// The wavelength count.
        /// </value>
        public int WavelengthCount
        {
            get
            {
                return this._wavelengthCount;
            }
        }

        /// <summary>
        /// Gets the reflection.
        /// </summary>
        /// <value>
        /// The reflection.
        /// </value>
        public double[] Reflection
        {
            get
            {
                return this._reflections;
            }
        }

        /// <summary>
        /// Gets or sets the gloss correction.
        /// </summary>
        /// <value>
        /// The gloss correction.
        /// </value>
        public double GlossCorrection
        {
            get
            {
                return _glossCorrection;
            }
            set
            {
                _glossCorrection = value;
            }
        }

        /// <summary>
        /// Gets or sets if the reflection has been gloss corrected.
        /// </summary>
        public bool GlossCorrected
        {
            get
            {
                return _glossCorrected;
            }
            set
            {
                _glossCorrected = value;
            }
        }

        /// <summary>
        /// Apply the gloss correction on the reflections.
        /// </summary>
        public void ApplyGlossCorrection()
        {
            // A zero correction, or reflections already corrected, leaves the values untouched.
            // Setting GlossCorrected afterwards makes repeated calls subtract only once. Example:
            // a correction of 2.5 turns {10, 2, 2.5} into {7.5, 0, 0}. ReflectionsSCE is never
            // changed.
            if ((_glossCorrection != 0) && GlossCorrected == false)
            {
                //Bring all reflections with the gloss reduction
                for (int j = 0; j < _reflections.Length; j++)
                {
                    // Values equal to or below the correction become 0, so no result is negative.
                    if (_reflections[j] > _glossCorrection)
                    {
                        _reflections[j] = _reflections[j] - _glossCorrection;
                    }
                    else
                    {
                        _reflections[j] = 0;
                    }
                }

                //This reflection has been gloss corrected
                GlossCorrected = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has reflections sce.
        /// </summary>
        public bool HasReflectionsSCE
        {
            get
            {
                return this._hasreflectionsSCE;
            }
        }

        /// <summary>
        /// Gets the reflections SCE.
        /// </summary>
        public double[] ReflectionsSCE
        {
            get
            {
                return this._reflectionsSCE;
            }
        }

        /// <summary>
        /// Gets or sets the lab d6510 of the measurement.
        /// </summary>
        /// <value>The lab d6510 of the measurement.</value>
        public double[] LabD6510 { get; set; }

        /// <summary>
        /// Returns the measurement properties
        /// </summary>
        public Dictionary<string, string> MeasurementProperties
        {
            get
            {
                return _measurementproperties;
            }
        }

        #region "Setters because of the interface"

        /// <summary>
        /// Sets the start wavelength in nm. e.g. set 200 for 200nm.
        /// </summary>
        /// <param name="startWavelength">The start wavelength.</param>
        internal void SetStartWavelength(int startWavelength)
        {
            this._startWavelength = startWavelength;
        }

        /// <summary>
        /// Sets the wavelength interval.
        /// </summary>
        /// <param name="wavelengthInterval">The wavelength interval.</param>
        internal void SetWavelengthInterval(int wavelengthInterval)
        {
            this._wavelengthInterval = wavelengthInterval;
        }

        /// <summary>
        /// Sets the wavelength count.
        /// </summary>
        /// <param name="wavelengthCount">The wavelength count.</param>
        internal void SetWavelengthCount(int wavelengthCount)
        {
            this._wavelengthCount = wavelengthCount;
        }

        /// <summary>
        /// Sets the reflections beginning with start wavelength.
        /// </summary>
        /// <param name="reflections">The reflections.</param>
        internal void SetReflections(double[] reflections)
        {
            this._reflections = reflections;
        }

        /// <summary>
        /// Sets the gloss correction applied on this measurement
        /// </summary>
        /// <param name="glossCorrection">Gloss correction value</param>
        internal void SetGlossCorrection(double glossCorrection)
        {
            _glossCorrection = glossCorrection;
        }

        /// <summary>
        /// Sets the glosscorrected property
        /// </summary>
        /// <param name="glossCorrected">If gloss correction has been applied</param>
        internal void SetGlossCorrected(bool glossCorrected)
        {
            _glossCorrected = glossCorrected;
        }

        /// <summary>
        /// Sets the reflections SCE.
        /// </summary>
        /// <param name="reflectionsSCE">The reflections SCE.</param>
        internal void SetReflectionsSCE(double[] reflectionsSCE)
        {
            // The flag is cleared first, so null or empty input resets HasReflectionsSCE. An
            // earlier array is still returned by ReflectionsSCE, so check the flag before reading
            // it.
            this._hasreflectionsSCE = false;
            if (reflectionsSCE != null && reflectionsSCE.Length > 0)
            {
                this._reflectionsSCE = reflectionsSCE;
                this._hasreflectionsSCE = true;
            }
        }

        /// <summary>
        /// Sets the meas properties.
        /// </summary>
        /// <param name="measprops">The measprops.</param>
        internal void SetMeasProperties(Dictionary<string, string> measprops)
        {
            // Null is ignored and any earlier dictionary is kept. The dictionary is stored by
            // reference.
            if (measprops != null)
            {
                _measurementproperties = measprops;
            }
        }
        #endregion "Setters because of the interface"

        #region "System.Object Implementation"

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The format is "[start.interval.count]" followed by " ,value" per entry. Example:
            // 400, 10 and {1, 2, 3} give "[400.10.3] ,1 ,2 ,3". The doubles are formatted with the
            // current culture.
            string value = "[" + this._startWavelength + "."
                        + this._wavelengthInterval + "."
                        + this._wavelengthCount + "]";

            // The loop runs on _wavelengthCount, not on the array length. A null Reflection with a
            // count above 0 throws here.
            for (int i = 0; i < this._wavelengthCount; i++)
            {
                value = value + " ," + this._reflections[i];
            }

            return value;
        }

        #endregion "System.Object Implementation"
    }
}
