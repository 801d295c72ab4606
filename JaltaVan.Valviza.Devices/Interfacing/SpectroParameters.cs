using System.Diagnostics.CodeAnalysis;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using Valviza.Interop;

namespace JaltaVan.Valviza.Devices.Interfacing
{
    /// <summary>
    /// Parameter constants for the driver are bundled in this class.
    /// </summary>
    public class SpectroParameters : ParametersBase, ISpectroParameters
    {
        /// <summary>
        /// Store LoggingFolder.
        /// </summary>
        private string _loggingFolder = string.Empty;

        /// <summary>
        /// Store LogLevel.
        /// </summary>
        private LogLevel _logLevel;

        /// <summary>
        /// Store CaRMAMode.
        /// </summary>
        private bool _carmaMode;

        /// <summary>
        /// Store ApertureType.
        /// </summary>
        private ApertureTypes _apertureType = ApertureTypes.Aperture;

        /// <summary>
        /// Store AperturePlateDetection.
        /// </summary>
        private bool _aperturePlateDetection;

        /// <summary>
        /// Store CalibrateForceBlack.
        /// </summary>
        private bool _calibrateForceBlack;

        /// <summary>
        /// Store ConnectionDeviceClass.
        /// </summary>
        private ConnectionDeviceClasses _connectionDeviceClass;

        /// <summary>
        /// Store ConnectionDeviceId.
        /// </summary>
        private string _connectionDeviceId = "1";

        /// <summary>
        /// Store ConnectionTrials.
        /// </summary>
        private int _connectionTrials = 4;

        /// <summary>
        /// Store LastErrorData.
        /// </summary>
        private string _lastErrorData = string.Empty;

        /// <summary>
        /// Store LogMeasurements.
        /// </summary>
        private bool _logMeasurements;

        /// <summary>
        /// Store LogMeasurementsPath.
        /// </summary>
        private string _logMeasurementsPath;

        /// <summary>
        /// Store MeasurementId.
        /// </summary>
        private string _measurementId = string.Empty;

        /// <summary>
        /// Store PlateCalRef.
        /// </summary>
        private string _plateCalRef = "93.1,.3158,.3322";

        /// <summary>
        /// Store PlateCalRefPath.
        /// </summary>
        private string _plateCalRefPath = @"c:\Mix2WinNext\Temp";

        /// <summary>
        /// Store SpectroBaseMessageId.
        /// </summary>
        private int _spectroBaseMessageId;

        /// <summary>
        /// Store SpectroBasePictureId.
        /// </summary>
        private int _spectroBasePictureId;

        /// <summary>
        /// Store SpectroSerialNumber.
        /// </summary>
        private string _spectroSerialNumber = "None";

        /// <summary>
        /// Store SpectroType.
        /// </summary>
        private string _spectroType = "Dummy";

        /// <summary>
        /// Store SpectroGeometry.
        /// </summary>
        private string _spectroGeometry = "Unknown";

        /// <summary>
        /// Store UseSceMeasurement.
        /// </summary>
        private bool _useSceMeasurement;

        /// <summary>
        /// Store MeasureUsingUvFilter
        /// </summary>
        private bool _measureUsingUvFilter;

        /// <summary>
        /// Store forcereload
        /// </summary>
        private bool _forceReloadOnSelect;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectroParameters"/> class.
        /// </summary>
        public SpectroParameters() : base(false)
        {
            // The public constructor passes false to the base, while the internal one passes the
            // caller's flag. AutoDetectPort is an auto-property and would start as false, so both
            // constructors set it to true and must stay in step.
            this.AutoDetectPort = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectroParameters" /> class.
        /// </summary>
        /// <param name="isInternal">if set to <c>true</c> [is internal].</param>
        internal SpectroParameters(bool isInternal) : base(isInternal)
        {
            // This is the same default as in the public constructor.
            this.AutoDetectPort = true;
        }

        /// <summary>
        /// Gets or sets the logging folder.
        /// </summary>
        /// <value>The logging folder.</value>
        /// <exception cref="DriverException" >Value folder does not exist.</exception>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.CreateDirectory(System.String)")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.Exists(System.String)")]
        public string LoggingFolder
        {
            get
            {
                return this._loggingFolder;
            }

            set
            {
                // CheckFolderExists gets the property name, the current folder and the proposed
                // one. On false the previous folder is kept, starting from an empty string.
                if (!this.CheckFolderExists("LoggingFolder", this._loggingFolder, value))
                {
                    return;
                }

                this._loggingFolder = value;
            }
        }

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevel LogLevel
        {
            get
            {
                return this._logLevel;
            }

            set
            {
                // There is no validation here, so any LogLevel value is stored, including one that
                // is not a named member.
                this._logLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [caRM amode].
        /// </summary>
        /// <value><c>true</c> if [caRM amode]; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect CaRMAMode ({0}). Value should be True/False. </exception>
        public bool CaRMAMode
        {
            get
            {
                return this._carmaMode;
            }

            set
            {
                // On false the previous value stays. The other boolean setters that call
                // CheckBoolean follow the same rule.
                if (!this.CheckBoolean("CaRMAMode", this._carmaMode, value))
                {
                    return;
                }

                this._carmaMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the aperture.
        /// </summary>
        /// <value>The type of the aperture.</value>
        /// <exception cref="DriverException" >Incorrect ApertureType ({0}). See JaltaVan.Valviza.Devices.Interop.ApertureTypes for correct values. </exception>
        public ApertureTypes ApertureType
        {
            get
            {
                return this._apertureType;
            }

            set
            {
                // The assignment sits inside the check, so only an accepted value is stored. This
                // gives the same outcome as the early-return form used elsewhere. The initial
                // value is ApertureTypes.Aperture.
                if (this.CheckEnumeration("ApertureType", this._apertureType, value))
                {
                    this._apertureType = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [aperture plate detection].
        /// </summary>
        /// <value><c>true</c> if [aperture plate detection]; otherwise, <c>false</c>.</value>
        public bool AperturePlateDetection
        {
            get
            {
                return this._aperturePlateDetection;
            }

            // Outside this assembly the property is read-only. Update copies it only from an
            // internal source.
            internal set
            {
                if (!this.CheckBoolean("AperturePlateDetection", this._aperturePlateDetection, value))
                {
                    return;
                }

                this._aperturePlateDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [calibrate force black].
        /// </summary>
        /// <value><c>true</c> if [calibrate force black]; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect CalibrateForceBlack ({0}). Value should be True/False. </exception>
        public bool CalibrateForceBlack
        {
            get
            {
                return this._calibrateForceBlack;
            }

            set
            {
                if (!this.CheckBoolean("CalibrateForceBlack", this._calibrateForceBlack, value))
                {
                    return;
                }

                this._calibrateForceBlack = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection device class.
        /// </summary>
        /// <value>The connection device class.</value>
        /// <exception cref="DriverException" >Incorrect ConnectionDeviceClass ({0}). See JaltaVan.Valviza.Devices.ConnectionDeviceClasses for correct values. </exception>
        public ConnectionDeviceClasses ConnectionDeviceClass
        {
            get
            {
                return this._connectionDeviceClass;
            }

            set
            {
                // If the value is rejected, the field keeps its default enum value until one is
                // accepted.
                if (this.CheckEnumeration("ConnectionDeviceClass", this._connectionDeviceClass, value))
                {
                    this._connectionDeviceClass = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection device id.
        /// </summary>
        /// <value>The connection device id.</value>
        /// <exception cref="DriverException" >Incorrect ConnectionDeviceId ({0}). Value should be non-empty string. </exception>
        public string ConnectionDeviceId
        {
            get
            {
                return this._connectionDeviceId;
            }

            set
            {
                // A rejected id leaves the previous one in place, starting from "1".
                if (!this.CheckStringNotEmpty("ConnectionDeviceId", this._connectionDeviceId, value))
                {
                    return;
                }

                this._connectionDeviceId = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection trials.
        /// </summary>
        /// <value>The connection trials.</value>
        /// <exception cref="DriverException" >Incorrect ConnectionTrials ({0}). Value should be non-negative number. </exception>
        public int ConnectionTrials
        {
            get
            {
                return this._connectionTrials;
            }

            set
            {
                // A rejected count leaves the previous one in place, starting from 4.
                if (!this.CheckGeZero("ConnectionTrials", this._connectionTrials, value))
                {
                    return;
                }

                this._connectionTrials = value;
            }
        }

        /// <summary>
        /// Gets or sets the last error data.
        /// </summary>
        /// <value>The last error data.</value>
        /// <exception cref="DriverException" >Incorrect LastErrorData ({0}). </exception>
        public string LastErrorData
        {
            get
            {
                return this._lastErrorData;
            }

            // Only code in this assembly can set this. Update copies it only from an internal
            // source.
            internal set
            {
                // The general Check is used here, so the value is not held to the empty-string
                // test that ConnectionDeviceId uses.
                if (!this.Check("LastErrorData", this._lastErrorData, value))
                {
                    return;
                }

                this._lastErrorData = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [log measurements].
        /// </summary>
        /// <value><c>true</c> if [log measurements]; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect LogMeasurements ({0}). Value should be True/False. </exception>
        public bool LogMeasurements
        {
            get
            {
                return this._logMeasurements;
            }

            set
            {
                if (!this.CheckBoolean("LogMeasurements", this._logMeasurements, value))
                {
                    return;
                }

                this._logMeasurements = value;
            }
        }

        /// <summary>
        /// Gets or sets the log measurements path.
        /// </summary>
        /// <value>The log measurements path.</value>
        /// <exception cref="DriverException" >LogMeasurementsPath folder does not exist.</exception>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.CreateDirectory(System.String)")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.Exists(System.String)")]
        public string LogMeasurementsPath
        {
            get
            {
                // The backing field has no initializer, so this returns null until a path is
                // accepted. LoggingFolder starts as an empty string instead.
                return this._logMeasurementsPath;
            }

            set
            {
                // On the first set, CheckFolderExists receives null as the current value.
                if (!this.CheckFolderExists("LogMeasurementsPath", this._logMeasurementsPath, value))
                {
                    return;
                }

                this._logMeasurementsPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        /// <value>The measurement id.</value>
        /// <exception cref="DriverException" >Incorrect MeasurementId ({0}). Value should be a valid string.</exception>
        public string MeasurementId
        {
            get
            {
                return this._measurementId;
            }

            set
            {
                if (!this.Check("MeasurementId", this._measurementId, value))
                {
                    return;
                }

                this._measurementId = value;
            }
        }

        /// <summary>
        /// Gets or sets the plate cal ref.
        /// </summary>
        /// <value>The plate cal ref.</value>
        /// <exception cref="DriverException" >Incorrect PlateCalRef ({0}). value should be a valid comma delimited string.</exception>
        public string PlateCalRef
        {
            get
            {
                return this._plateCalRef;
            }

            set
            {
                // The stored value starts as a comma-delimited string of three numbers. Check is
                // the only gate, and this class does not parse it.
                if (!this.Check("PlateCalRef", this._plateCalRef, value))
                {
                    return;
                }

                this._plateCalRef = value;
            }
        }

        /// <summary>
        /// Gets or sets the plate cal ref path.
        /// </summary>
        /// <value>The plate cal ref path.</value>
        /// <exception cref="DriverException" >PlateCalRefPath folder does not exist.</exception>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.CreateDirectory(System.String)")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.Exists(System.String)")]
        public string PlateCalRefPath
        {
            get
            {
                return this._plateCalRefPath;
            }

            set
            {
                // A rejected folder keeps the previous path, which starts as the fixed path in the
                // field initializer.
                if (!this.CheckFolderExists("PlateCalRefPath", this._plateCalRefPath, value))
                {
                    return;
                }

                this._plateCalRefPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the spectro base message id.
        /// </summary>
        /// <value>The spectro base message id.</value>
        /// <exception cref="DriverException" >Incorrect SpectroBaseMessageId ({0}). Value should be non-negative number. </exception>
        public int SpectroBaseMessageId
        {
            get
            {
                return this._spectroBaseMessageId;
            }

            set
            {
                // On false the id stays at its previous value, starting from 0.
                if (!this.CheckGeZero("SpectroBaseMessageId", this._spectroBaseMessageId, value))
                {
                    return;
                }

                this._spectroBaseMessageId = value;
            }
        }

        /// <summary>
        /// Gets or sets the spectro base picture id.
        /// </summary>
        /// <value>The spectro base picture id.</value>
        /// <exception cref="DriverException" >Incorrect SpectroBasePictureId ({0}). Value should be non-negative number. </exception>
        public int SpectroBasePictureId
        {
            get
            {
                return this._spectroBasePictureId;
            }

            set
            {
                // On false the id stays at its previous value, starting from 0.
                if (!this.CheckGeZero("SpectroBasePictureId", this._spectroBasePictureId, value))
                {
                    return;
                }

                this._spectroBasePictureId = value;
            }
        }

        /// <summary>
        /// Gets or sets the spectro serial number.
        /// </summary>
        /// <value>The spectro serial number.</value>
        /// <exception cref="DriverException" >Incorrect SpectroSerialNumber ({0}). Value should be a valid string.</exception>
        public string SpectroSerialNumber
        {
            get
            {
                return this._spectroSerialNumber;
            }

            set
            {
                // A rejected serial number keeps the previous one, starting from "None".
                if (!this.Check("SpectroSerialNumber", this._spectroSerialNumber, value))
                {
                    return;
                }

                this._spectroSerialNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the spectro.
        /// </summary>
        /// <value>The type of the spectro.</value>
        public string SpectroType
        {
            get
            {
                return this._spectroType;
            }

            set
            {
                // Unlike SpectroGeometry, no check runs here, so null or empty replaces the stored
                // type, which starts as "Dummy".
                this._spectroType = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the spectro geometry.
        /// </summary>
        /// <value>The type of the spectro geometry.</value>
        public string SpectroGeometry
        {
            get
            {
                return this._spectroGeometry;
            }

            set
            {
                // A rejected geometry keeps the previous one, starting from "Unknown".
                if (!this.Check("SpectroGeometry", this._spectroGeometry, value))
                {
                    return;
                }

                this._spectroGeometry = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use sce measurement].
        /// </summary>
        /// <value><c>true</c> if [use sce measurement]; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect UseSceMeasurement ({0}). Value should be True/False. </exception>
        public bool UseSceMeasurement
        {
            get
            {
                return this._useSceMeasurement;
            }

            set
            {
                if (!this.CheckBoolean("UseSceMeasurement", this._useSceMeasurement, value))
                {
                    return;
                }

                this._useSceMeasurement = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use uv filter].
        /// </summary>
        /// <value><c>true</c> if [use uv filter]; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect MeasureWithoutUvFilter ({0}). Value should be True/False. </exception>
        public bool MeasureUsingUvFilter
        {
            get
            {
                return this._measureUsingUvFilter;
            }

            set
            {
                if (!this.CheckBoolean("MeasureWithoutUvFilter", this._measureUsingUvFilter, value))
                {
                    return;
                }

                this._measureUsingUvFilter = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reload] on selection even if current serial number has not changed.
        /// </summary>
        /// <value><c>true</c> if [force] reloading of spectrodevice on select; otherwise, <c>false</c>.</value>
        /// <exception cref="DriverException" >Incorrect ForceReloadOnSelect ({0}). Value should be True/False. </exception>
        public bool ForceReloadOnSelect
        {
            get
            {
                return this._forceReloadOnSelect;
            }

            set
            {
                // On false the previous flag stays, starting from false.
                if (!this.CheckBoolean("ForceReloadOnSelect", this._forceReloadOnSelect, value))
                {
                    return;
                }

                this._forceReloadOnSelect = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic detect port].
        /// </summary>
        /// <value><c>true</c> if [automatic detect port]; otherwise, <c>false</c>.</value>
        public bool AutoDetectPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [qc use wet measurements].
        /// </summary>
        /// <value><c>true</c> if [qc use wet measurements]; otherwise, <c>false</c>.</value>
        public bool QcUseWetMeasurements { get; set; }

        /// <summary>
        /// Updates the specified new spectro parameters.
        /// </summary>
        /// <param name="newSpectroParameters">The new spectro parameters.</param>
        public void Update(ISpectroParameters newSpectroParameters)
        {
            // Only a concrete SpectroParameters can carry the internal flag. Any other
            // ISpectroParameters implementation gives null here and skips the block below.
            var settingsInternal = newSpectroParameters as SpectroParameters;
            // AperturePlateDetection and LastErrorData have internal setters, so they are copied
            // only from an internal source. A source built with the public constructor leaves both
            // at their current values here.
            if (settingsInternal != null && settingsInternal.IsInternalObject)
            {
                // This happens before the shared properties, but no later setter reads these two,
                // so the order does not change the result.
                this.AperturePlateDetection = newSpectroParameters.AperturePlateDetection;
                this.LastErrorData = newSpectroParameters.LastErrorData;
            }

            // A null argument gives null from the cast above, skips the block, and throws
            // NullReferenceException on this line. Each assignment runs through the property
            // setter. A value whose check returns false is not taken, and copying goes on with the
            // next property.
            this.ApertureType = newSpectroParameters.ApertureType;
            this.CalibrateForceBlack = newSpectroParameters.CalibrateForceBlack;
            this.ConnectionDeviceClass = newSpectroParameters.ConnectionDeviceClass;
            this.ConnectionDeviceId = newSpectroParameters.ConnectionDeviceId;
            this.ConnectionTrials = newSpectroParameters.ConnectionTrials;
            this.LogMeasurements = newSpectroParameters.LogMeasurements;
            this.MeasurementId = newSpectroParameters.MeasurementId;
            this.PlateCalRef = newSpectroParameters.PlateCalRef;
            this.PlateCalRefPath = newSpectroParameters.PlateCalRefPath;
            this.SpectroBaseMessageId = newSpectroParameters.SpectroBaseMessageId;
            this.SpectroBasePictureId = newSpectroParameters.SpectroBasePictureId;
            this.SpectroGeometry = newSpectroParameters.SpectroGeometry;
            this.SpectroSerialNumber = newSpectroParameters.SpectroSerialNumber;
            // SpectroType has no check, so null or empty is copied as is.
            this.SpectroType = newSpectroParameters.SpectroType;
            this.UseSceMeasurement = newSpectroParameters.UseSceMeasurement;
            this.MeasureUsingUvFilter = newSpectroParameters.MeasureUsingUvFilter;
            // LoggingFolder, LogLevel, CaRMAMode, LogMeasurementsPath, AutoDetectPort and
            // QcUseWetMeasurements are not in this list, so Update leaves them as they were.
            this.ForceReloadOnSelect = newSpectroParameters.ForceReloadOnSelect;
        }
    }
}
