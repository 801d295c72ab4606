namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    ///   This class is used to hold the general parameters to be used by the calculation system.
    /// </summary>
    public class GeneralParameters : AcropolisParametersBase
    {
        #region storage
        /// <summary>
        /// This default is a relative path, so it resolves against the process's current directory
        /// when used, not necessarily the program folder.
        /// </summary>
        private string _loggingFolder = ".\\";
        private int _logLevel = 2;
        private int _acropolisBaseMessageId;
        private bool _carmaMode;
        private bool _calculateRecipeOnly;
        /// <summary>
        /// CollectionColorsOnly and StopAfterResults start true; the other booleans start false.
        /// </summary>
        private bool _collectionColorsOnly = true;
        /// <summary>
        /// No initializer, so ExcludeReflectionOnly starts at the enum's zero value.
        /// </summary>
        private AcropolisParameterEnumerations.ExcludeReflectionOnlys
          _excludeReflectionOnly;
        private int _eventWait;
        private bool _sampleOnly;
        private bool _stopAfterResults = true;
        private bool _useLastMeasurement;
        /// <summary>
        /// -1.0 marks that no measurement has been taken. This value comes only from the
        /// initializer, because the setter passes every value through CheckGeZero.
        /// </summary>
        private double _findRecipeTotalTime = -1.0;
        #endregion

        #region constructors
          /// <summary>
          ///   Initializes a new instance of the <see cref="GeneralParameters" /> class.
          /// </summary>
          public GeneralParameters()
              : base(false)
          {}

          /// <summary>
          /// Only code in this assembly can choose the flag; it is passed straight to the base
          /// constructor.
          /// </summary>
          internal GeneralParameters(bool isInternal)
              : base(isInternal)
          {}
        #endregion

        #region accessor definitions
          /// <summary>
          ///   <para>Param AcropolisBaseMsg. </para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public int AcropolisBaseMessageId
          {
            get { return _acropolisBaseMessageId; }
            set {
              if (CheckGeZero("AcropolisBaseMessageId", _acropolisBaseMessageId, value))
              {
                _acropolisBaseMessageId = value;
              }
            }
          }

          /// <summary>
          ///   <para>Param sCalcMode. Whether or not to calculate and compare recipe and product for each resulting recipe </para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public bool CalculateRecipeOnly
          {
            get { return _calculateRecipeOnly; }
            set
            {
              if (CheckBoolean("CalculateRecipeOnly", _calculateRecipeOnly, value))
              {
                _calculateRecipeOnly = value;
              }
            }
          }

          /// <summary>
          ///   Param CarmaMode. Whether or not to run Acropolis in CaRMa mode, which orders
          ///   appropriately, finds out when to stop.
          /// </summary>
          public bool CaRMAMode
          {
            get { return _carmaMode; }
            set
            {
              if (CheckBoolean("CaRMAMode", _carmaMode, value))
              {
                _carmaMode = value;
              }
            }
          }

          /// <summary>
          ///   <para>Param sCollectionEntriesOnly. Whether or not to draw search results from color collection only.</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public bool CollectionColorsOnly
          {
            get { return _collectionColorsOnly; }
            set
            {
              if (CheckBoolean("CollectionColorsOnly", _collectionColorsOnly, value))
              {
                _collectionColorsOnly = value;
              }
            }
          }

          /// <summary>
          ///   <para>Param sRefOnExclude. Whether or not the recipe and product should be calculated from color.</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public AcropolisParameterEnumerations.ExcludeReflectionOnlys ExcludeReflectionOnly
          {
            get { return _excludeReflectionOnly; }
            set
            {
              if (CheckEnumeration("ExcludeReflectionOnly", _excludeReflectionOnly, value))
              {
                _excludeReflectionOnly = value;
              }
            }
          }

          /// <summary>
          ///   The number of milliseconds to wait on the tasks execution event before automatically stopping.
          ///   Must be >= 0.
          /// </summary>
          public int EventWait
          {
            get { return _eventWait; }
            set
            {
              // The default is 0, set by the field's default rather than an initializer.
              if (CheckGeZero("EventWait", _eventWait, value))
              {
                _eventWait = value;
              }
            }
          }

          /// <summary>
          ///   The amount of time it took Acropolis to find its recipes, in ms.
          ///   Equals -1.0 when no measurement is taken, current time (in ms) when measurement is running and
          ///   the measurement itself when measuremnet is finished.
          /// </summary>
          public double FindRecipeTotalTime
          {
            get { return _findRecipeTotalTime; }
            // Only code in this assembly can record timings. The value is stored only when
            // CheckGeZero returns true.
            internal set
            {
              if (CheckGeZero("FindRecipeTotalTime", _findRecipeTotalTime, value))
              {
                _findRecipeTotalTime = value;
              }
            }
          }

          /// <summary>
          ///   Param LogDir. Full file-path to the logging folder. Defaults to the program root.
          /// </summary>
          public string LoggingFolder
          {
              get { return _loggingFolder; }
              set
              {
                  if (CheckFolderExists("LoggingFolder", _loggingFolder, value))
                  {
                      _loggingFolder = value;
                  }
              }
          }

          /// <summary>
          ///   <para>Param LogSwitch. Must be value from 0 to 4.</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public int LogLevel
          {
              get { return _logLevel; }
              set
              {
                // 0 and 4 are passed as the bounds, and the default of 2 lies between them. A
                // value outside the range leaves the current level in place.
                if (CheckRangeIncludingBounds("LogLevel", _logLevel, value, 0, 4))
                {
                    _logLevel = value;
                }
              }
          }

          /// <summary>
          /// <para>Param sSOnly. Whether or not to only calculate a sample recipe (without a problem, opt.layer, pigment.settings).</para>
          /// <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
           public bool SampleOnly
          {
            get { return _sampleOnly; }
            set
            {
              if (CheckBoolean("SampleOnly", _sampleOnly, value))
              {
                  _sampleOnly = value;
              }
            }
          }

          /// <summary>
          ///   Param dNumOfRecipes. FindRecipe should stop at the moment the required number of possible
          ///   recipes are found
          /// </summary>
          public bool StopAfterResults
          {
              get { return _stopAfterResults; }
              set
              {
                  if (CheckBoolean("StopAfterResults", _stopAfterResults, value))
                  {
                      _stopAfterResults = value;
                  }
              }
          }

          /// <summary>
          ///   Param sUseLast. Use the last measured value from the display
          /// </summary>
          /// <remarks>
          ///   If this is set, no accesses to the display are made to take a measurement but the one in MeasurementLastResult is used.
          ///   This memeber is used for CARMA transition as a workaround for Param sSample not being part of the configuration file,
          ///   and as such can't be set by the CARMA application. The value is tranferred to CARMA and subsequently set.
          /// </remarks>
          public bool UseLastMeasurement
          {
              get { return _useLastMeasurement; }
              set
              {
                  if (CheckBoolean("UseLastMeasurement", _useLastMeasurement, value))
                  {
                      _useLastMeasurement = value;
                  }
              }
          }
        #endregion

        #region class methods
          /// <summary>
          /// Updates this instance from new general parameters.
          /// </summary>
          /// <param name="newGeneralParameters">The new general parameters.</param>
          public void Update(GeneralParameters newGeneralParameters)
          {
              // Every property is copied through its own setter, so the same checks as a direct
              // assignment apply. A null argument throws NullReferenceException here, before
              // anything has changed. LoggingFolder is copied first, so if its folder check
              // throws, nothing else is copied.
              LoggingFolder = newGeneralParameters.LoggingFolder;
              LogLevel = newGeneralParameters.LogLevel;
              AcropolisBaseMessageId = newGeneralParameters.AcropolisBaseMessageId;
              CaRMAMode = newGeneralParameters.CaRMAMode;
              CalculateRecipeOnly = newGeneralParameters.CalculateRecipeOnly;
              CollectionColorsOnly = newGeneralParameters.CollectionColorsOnly;
              EventWait = newGeneralParameters.EventWait;
              ExcludeReflectionOnly = newGeneralParameters.ExcludeReflectionOnly;
              // FindRecipeTotalTime is copied only from an object that reports IsInternalObject.
              // An instance built with the public constructor, which passes false to the base,
              // never overwrites the timing here. Its setter is internal as well, so outside code
              // cannot set it directly either.
              if(newGeneralParameters.IsInternalObject)
                FindRecipeTotalTime = newGeneralParameters.FindRecipeTotalTime;
              SampleOnly = newGeneralParameters.SampleOnly;
              StopAfterResults = newGeneralParameters.StopAfterResults;
              UseLastMeasurement = newGeneralParameters.UseLastMeasurement;
          }
        #endregion
    }
}
