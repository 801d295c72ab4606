using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.ColorCalculations;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    /// Holds the search, dosing and gloss settings for a calculation. Every setter passes the
    /// property name, the current value and the new value to a check from the base class. The field
    /// changes only when that check returns true, so a rejected value leaves the previous one in
    /// place rather than being clamped.
    /// </summary>
    public class CalculationParameters : AcropolisParametersBase
    {
        #region storage
          /// <summary>
          /// This field and _weightTableType have no initializer, so they start at their enum's
          /// zero value. _illuminantObserver2 instead starts at A10.
          /// </summary>
          private AcropolisParameterEnumerations.IlluminantObservers _illuminantObserver1;
          private AcropolisParameterEnumerations.WeightTableTypes _weightTableType;
          private double _bandwidthC1Fc = 1.0;
          private double _bandwidthC2Fc = 0.2;
          private double _bandwidthC1Pc = 1.0;
          private double _bandwidthC2Pc = 0.2;
          private double _bandwidthC1Tc = 1.0;
          private double _bandwidthC2Tc = 0.2;
          private double _canSize = 1.0;
          private double _dispenserDosingStandardDeviation = 0.0616125;
          private double _dispenserRelativeDosingStandardDeviation = 0.02;
          /// <summary>
          /// The list fields are readonly and never replaced. Setters clear and refill them, so a
          /// reference obtained from a getter stays live and sees every later assignment.
          /// </summary>
          private readonly IList<int> _excludedBasepaintIds = new List<int>();
          private readonly IList<int> _excludedPasteIds = new List<int>();
          private int _highGloss = 80;
          private int _mediumGloss = 50;
          private int _lowGloss = 10;
          private AcropolisParameterEnumerations.IlluminantObservers _illuminantObserver2 = AcropolisParameterEnumerations.IlluminantObservers.A10;
          private readonly IList<int> _includedColorCollectionIds = new List<int>();
          private double _maxDarkLightColorDifference = 0.5;
          private double _maxdEcmc = 0.5;
          private double _maxdEcmcPickColor = 2.5;
          private int _maxLayerCount = 2;
          private double _maxMi = 0.5;
          private int _maxResults = 1;
          private bool _pickOnly = true;
          /// <summary>
          /// This is the construction default. The Methods setter rebuilds the same three-method
          /// list when given null, so keep the two in step.
          /// </summary>
          private readonly IList<CalculationMethod> _methods = new List<CalculationMethod>{CalculationMethod.PickRecipe, CalculationMethod.PickAndCalculate, CalculationMethod.FullCombinatorial};
          private double _minDoseAmount = 0.25;
          private double _minDoseFraction = 0.01;
          private readonly AcropolisBasepaintPreferenceCollection _preferredBasepaints = new AcropolisBasepaintPreferenceCollection();
          private string _recipe = string.Empty;
          /// <summary>
          /// These two defaults are set directly, not through the SampleGlossIndicator setter, so
          /// neither is derived from the other at construction.
          /// </summary>
          private double _sampleGlossIndicator = -3.0;
          private AcropolisParameterEnumerations.SampleGlossIndicatorInternal
            _sampleGlossIndicatorInternal = AcropolisParameterEnumerations.SampleGlossIndicatorInternal.ByValue;
          private double _searchdEcmcP = 1.0;
          private double _searchdEcmcPc = 2.0;
          private double _searchdEcmcTc = 3.0;
         #endregion
          
        #region constructors
          /// <summary>
          ///   Initializes a new instance of the <see cref="CalculationParameters" /> class.<para />
          /// </summary>
          public CalculationParameters() : base(false) {}

          /// <summary>
          ///   Initializes a new instance of the <see cref="CalculationParameters" /> class.
          /// </summary>
          internal CalculationParameters(bool isInternal) : base(isInternal) {}
        #endregion

        #region accessor definitions

          /// <summary>
          ///   <para>Param gSearchC. The search tolerance for chroma (FiberColor). Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC1Fc
          {
            get { return _bandwidthC1Fc; }
            set
            {
              // This is the common setter pattern: on rejection the assignment is skipped and the
              // old value stays.
              if (CheckGeZero("BandwidthC1Fc", _bandwidthC1Fc, value)) _bandwidthC1Fc = value;
            }
          }

          /// <summary>
          ///   <para>Param gSearchC2. Is basically dEStarCMCForSearch = dEStarCMC*(1.0-gSearchC2). Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC2Fc
          {
            get { return _bandwidthC2Fc; }
            set
            {
              if (CheckGeZero("BandwidthC2Fc", _bandwidthC2Fc, value)) _bandwidthC2Fc = value;
            }
          }

          /// <summary>
          ///   <para>Param gPSearchC. The search tolerance for chroma (PearlColor). Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC1Pc
          {
            get { return _bandwidthC1Pc; }
            set
            {
              if (CheckGeZero("BandwidthC1Pc", _bandwidthC1Pc, value)) _bandwidthC1Pc = value;
            }
          }

          /// <summary>
          ///   <para>Param gPSearchC2. Is basically dEP1CMCForSearch = dEP1CMC*(1.0-gPSearchC2). Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC2Pc
          {
            get { return _bandwidthC2Pc; }
            set
            {
              if (CheckGeZero("BandwidthC2Pc", _bandwidthC2Pc, value)) _bandwidthC2Pc = value;
            }
          }

          /// <summary>
          ///   <para>Param gTSearchC. The search tolerance for total chroma. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC1Tc
          {
            get { return _bandwidthC1Tc; }
            set
            {
              if (CheckGeZero("BandwidthC1Tc", _bandwidthC1Tc, value)) _bandwidthC1Tc = value;
            }
          }

          /// <summary>
          ///   <para>Param gTSearchC2. Is basically dETCMCForSearch = dETCMC*(1.0-gTSearchC2). Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double BandwidthC2Tc
          {
            get { return _bandwidthC2Tc; }
            set
            {
              if (CheckGeZero("BandwidthC2Tc", _bandwidthC2Tc, value)) _bandwidthC2Tc = value;
            }
          }

          /// <summary>
          ///   <para>Param dCanSize. The can size used to round the recipe volume up to. Must be > 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double CanSize
          {
            get { return _canSize; }
            set
            {
              if (CheckGtZero("CanSize", _canSize, value)) _canSize = value;
            }
          }

          /// <summary>
          ///   <para>Param dDispenserDosingStandardDeviation. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double DispenserDosingStandardDeviation
          {
            get { return _dispenserDosingStandardDeviation; }
            set
            {
              if (CheckGeZero("DispenserDosingStandardDeviation", _dispenserDosingStandardDeviation, value)) _dispenserDosingStandardDeviation = value;
            }
          }

          /// <summary>
          ///   <para>Param dDispenserRelativeDosingStandardDeviation. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double DispenserRelativeDosingStandardDeviation
          {
            get { return _dispenserRelativeDosingStandardDeviation; }
            set
            {
              if (CheckGeZero("DispenserRelativeDosingStandardDeviation", _dispenserRelativeDosingStandardDeviation, value)) _dispenserRelativeDosingStandardDeviation = value;
            }
          }

          /// <summary>
          ///   <para>Param Param_sExBases. A collection of basepaint ids that are excluded from the search</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          /// <exception cref="NullReferenceException">
          ///   If null is passed for the collection
          /// </exception>
          /// <exception cref="ArgumentOutOfRangeException">
          ///   If an id <= 0 is passed in the collection contents
          /// </exception>
          public IList<int> ExcludedBasepaintIds
          {
            get { return _excludedBasepaintIds; }
            set
            {
              // Elements are copied into the existing list, so later changes to the caller's list
              // do not reach this one.
              if (CheckListOfIntGtZero("ExcludedBasepaintIds", _excludedBasepaintIds, value))
              {
                // Clear runs before the copy, so assigning this property its own list, as returned
                // by the getter, leaves it empty.
                _excludedBasepaintIds.Clear();
                // If the check lets null through, the list is left empty.
                if (value != null)
                {
                  foreach (int id in value) _excludedBasepaintIds.Add(id);
                }
              }
            }
          }

          /// <summary>
          ///   <para>Param Param_sExBases. A collection of paste ids that are excluded from the search</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name except for index.</para>
          /// </summary>
          /// <exception cref="NullReferenceException">
          ///   If null is passed
          /// </exception>
          /// <exception cref="ArgumentOutOfRangeException">
          ///   If an id <= 0 is passed in the collection contents
          /// </exception>
          public IList<int> ExcludedPasteIds
          {
            get { return _excludedPasteIds; }
            set
            {
              // This uses the same copy-into-existing-list pattern as ExcludedBasepaintIds.
              // Assigning its own list empties it, because Clear runs first.
              if (CheckListOfIntGtZero("ExcludedPasteIds", _excludedPasteIds, value))
              {
                _excludedPasteIds.Clear();
                if (value != null)
                {
                  foreach (int id in value) _excludedPasteIds.Add(id);
                }
              }
            }
          }

          /// <summary>
          ///   <para>Param HighGloss. The lower limit of mass loss higher limit of gloss percentage. Must be an integer >= 0 and <= 100</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public int HighGloss
          {
            get { return _highGloss; }
            set
            {
              // Each gloss limit is checked only against 0 to 100 on its own. Nothing here keeps
              // LowGloss ≤ MediumGloss ≤ HighGloss, as the defaults 10, 50 and 80 do.
              if (CheckRangeIncludingBounds("HighGloss", _highGloss, value, 0, 100)) _highGloss = value;
            }
          }

          /// <summary>
          ///   <para>Param MediumGloss. Must be an integer >= 0 and <= 100</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public int MediumGloss
          {
            get { return _mediumGloss; }
            set
            {
              if (CheckRangeIncludingBounds("MediumGloss", _mediumGloss, value, 0, 100)) _mediumGloss = value;
            }
          }

          /// <summary>
          ///   <para>Param LowGloss. The higher limit of mass loss lower limit of gloss percentage. Must be an integer >= 0 and <= 100</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public int LowGloss
          {
            get { return _lowGloss; }
            set
            {
              if (CheckRangeIncludingBounds("LowGloss", _lowGloss, value, 0, 100)) _lowGloss = value;
            }
          }

          public AcropolisParameterEnumerations.IlluminantObservers IlluminantObserver1
          {
            get { return _illuminantObserver1; }
            set
            {
              if (CheckEnumeration("IlluminantObserver1", _illuminantObserver1, value)) _illuminantObserver1 = value;
            }
          }

          public AcropolisParameterEnumerations.IlluminantObservers IlluminantObserver2
          {
            get { return _illuminantObserver2; }
            set
            {
              if (CheckEnumeration("IlluminantObserver2", _illuminantObserver2, value)) _illuminantObserver2 = value;
            }
          }

          /// <summary>
          ///   <para>Param includedcolorcollectionid. Gets the collections of identifiers of the color collections to be included in
          ///     the search. If the collection is empty, the product is searched for.</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          /// <exception cref="NullReferenceException">
          ///   If null is passed
          /// </exception>
          public IList<int> IncludedColorCollectionIds
          {
            get { return _includedColorCollectionIds; }
            set
            {
              // This uses the same copy pattern as the other id lists. An empty result means no
              // collection filter, per the summary above.
              if (CheckListOfIntGtZero("IncludedColorCollectionIds", _includedColorCollectionIds, value))
              {
                _includedColorCollectionIds.Clear();
                if (value != null)
                {
                  foreach (int id in value)
                  {
                    _includedColorCollectionIds.Add(id);
                  }
                }
              }
            }
          }

          /// <summary>
          ///   The maximum color difference between the dark and light versions for FiberColor and PearlColor.
          /// </summary>
          public double MaxDarkLightColorDifference
          {
            get { return _maxDarkLightColorDifference; }
            set
            {
              if (CheckGtZero("MaxDarkLightColorDifference", _maxDarkLightColorDifference, value)) _maxDarkLightColorDifference = value;
            }
          }

          /// <summary>
          ///   <para>Param dIndexMax. The maximum delta e cmc for Colors with all parts based on C1. Must be > 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double MaxdEcmc
          {
            get { return _maxdEcmc; }
            set
            {
              if (CheckGtZero("MaxdEcmc", _maxdEcmc, value)) _maxdEcmc = value;
            }
          }

          /// <summary>
          ///   <para>Param dPCIndexMax. The maximum delta e cmc for Colors with a differing pick color, where the Pick Color is C1 and the remainder of the recipe is C3 or C4. Must be > 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double MaxdEcmcPickColor
          {
            get { return _maxdEcmcPickColor; }
            set
            {
              if (CheckGtZero("MaxdEcmcPickColor", _maxdEcmcPickColor, value)) _maxdEcmcPickColor = value;
            }
          }

          /// <summary>
          ///   The maximum number of layers that are allowed in the recipe
          /// </summary>
          public int MaxLayerCount
          {
            get { return _maxLayerCount; }
            set
            {
              if (CheckGtZero("MaxLayerCount", _maxLayerCount, value)) _maxLayerCount = value;
            }
          }

          /// <summary>
          ///   <para>Param gMetamerismMax. The maximum metamerism for the layer combination. Must be > 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public double MaxMi
          {
            get { return _maxMi; }
            set
            {
              if (CheckGtZero("MaxMi", _maxMi, value)) _maxMi = value;
            }
          }

          /// <summary>
          ///   Sets the maximum amount of results to be found. The default value is 1.
          /// </summary>
          public int MaxResults
          {
            get { return _maxResults; }
            set
            {
              if (CheckGtZero("MaxResults", _maxResults, value)) _maxResults = value;
            }
          }

          /// <summary>
          ///   <para>Gets or sets the methods to be used for calculation. If the collection is set
          ///     to null, the default is selected [ PickRecipe, PickAndCalculate, FullCombinatorial ].</para>
          /// </summary>
          public IList<CalculationMethod> Methods
          {
            get { return _methods; }
            set
            {
              // Null selects the three-method default. No check runs on this list, so an empty
              // list or one with duplicates is copied exactly as given.
              IList<CalculationMethod> tmp = value;
              if (value == null)
              {
                tmp = new List<CalculationMethod>{CalculationMethod.PickRecipe, CalculationMethod.PickAndCalculate, CalculationMethod.FullCombinatorial};
              }
              // Clear runs before the copy, so assigning Methods its own list leaves it empty.
              // Setting Methods never changes PickOnly.
              _methods.Clear();
              foreach (CalculationMethod m in tmp) { _methods.Add(m); }
            }
          }

          public double MinDoseAmount
          {
            get { return _minDoseAmount; }
            set
            {
              if (CheckGeZero("MinDoseAmount", _minDoseAmount, value)) _minDoseAmount = value;
            }
          }

          /// <summary>
          ///   <para>Param sMinimumBaseDose. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file.</para>
          /// </summary>
          public double MinDoseFraction
          {
            get { return _minDoseFraction; }
            set
            {
              if (CheckGeZero("MinDoseFraction", _minDoseFraction, value)) _minDoseFraction = value;
            }
          }

          /// <summary>
          ///   <para>Param gPickOnly. Also sets the method to PickRecipe (otherwise override of internal method?)</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name.</para>
          /// </summary>
          public bool PickOnly
          {
            get { return _pickOnly; }
            set
            {
              // Only an accepted true rewrites Methods, and it rewrites it to PickRecipe alone.
              // Setting false leaves Methods as it is and does not restore the three-method
              // default.
              if (CheckBoolean("PickOnly", _pickOnly, value))
              {
                _pickOnly = value;
                if (_pickOnly) Methods = new List<CalculationMethod>(new[] {CalculationMethod.PickRecipe});
              }
            }
          }

          /// <summary>
          ///   <para>
          ///     Sets the basepaints that are preferred over others. Basepaints are sorted primarily by the order that their id's appear in the collection,
          ///     and by price if they have the same position.
          ///   </para>
          /// </summary>
          /// <exception cref="NullReferenceException">
          ///   If null is passed
          /// </exception>
          public AcropolisBasepaintPreferenceCollection PreferredBasepaints
          {
            get { return _preferredBasepaints; }
            set
            {
              if (CheckAcropolisPreferredBasepaintsCollection("PreferredBasepaints", _preferredBasepaints, value))
              {
                // Preferences are added in the enumeration order of value, and that order sets
                // their priority per the summary. Assigning the property its own collection
                // empties it, because Clear runs first.
                _preferredBasepaints.Clear();
                if (value != null)
                {
                  foreach (AcropolisBasepaintPreference id in value) _preferredBasepaints.Add(id);
                }
              }
            }
          }

          /// <summary>
          ///   Param sRecipe.
          /// </summary>
          public string Recipe
          {
            get { return _recipe; }
            set
            {
              // The string is stored as given once Check accepts it. No parsing of the recipe
              // happens here.
              if (Check("Recipe", _recipe, value))
              {
                _recipe = value;
              }
            }
          }

          /// <summary>
          ///   <para>Sets a user supplied gloss value for the sample. Can be between 0 and 100 inclusive, or a special value
          ///     (SampleGlossIndicator.HeterogenousGlossSample, SampleGlossIndicator.HomogenousGlossSample
          ///     or SampleGlossIndicator.ByValue). When the latter value is given the GlossSample property needs to be set
          ///     to assign a gloss value to the sample.</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file ("Sample_Gloss" is translated to a number).</para>
          /// </summary>
          /// <exception cref="ArgumentOutOfRangeException">
          ///   If a value less then 0 or more then 100 is given.
          /// </exception>
          public double SampleGlossIndicator
          {
            get { return _sampleGlossIndicator; }
            set
            {
              // Positive values are plain gloss values and put the sample in ByValue mode. The
              // error from this first check is suppressed, so negative codes can fall through to
              // the range check below.
              bool valueSet = CheckGtZeroButIgnoreError("SampleGlossIndicator", _sampleGlossIndicator, value);
              if (!valueSet)
              {
                // Codes -3 to -1 inclusive select a special gloss mode. Any other value, zero
                // included, fails both checks and keeps the old number and mode.
                valueSet = CheckRangeIncludingBounds("SampleGlossIndicator", _sampleGlossIndicator, value, -3.0, -1.0);
                if (valueSet)
                {
                  // The cast truncates toward zero, so -2.5 becomes -2 and -1.5 becomes -1. The
                  // enum's members must keep -3, -2 and -1 as underlying values for every accepted
                  // code to map to a named member.
                  _sampleGlossIndicatorInternal = (AcropolisParameterEnumerations.SampleGlossIndicatorInternal)(int)value;
                }
              }
              else
              {
                _sampleGlossIndicatorInternal = AcropolisParameterEnumerations.SampleGlossIndicatorInternal.ByValue;
              }
              // The number and the internal mode change together, and only when one of the two
              // checks accepted the value.
              if (valueSet) _sampleGlossIndicator = value;
            }
          }

          /// <summary>
          /// This has no setter. After construction it changes only through SampleGlossIndicator.
          /// </summary>
          internal AcropolisParameterEnumerations.SampleGlossIndicatorInternal SampleGlossIndicatorInternal
          {
            get { return _sampleGlossIndicatorInternal; }
          }

          /// <summary>
          ///   <para>Param gSearchC. The weight for the for FiberColor, for pkInitial. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name except for index.</para>
          /// </summary>
          public double SearchdEcmcP
        {
          get { return _searchdEcmcP; }
          set
          {
            if (CheckGeZero("SearchdEcmcP", _searchdEcmcP, value)) _searchdEcmcP = value;
          }
        }

          /// <summary>
          ///   <para>Param gSearchC. The weight for the for PearlColor, for pkInitial. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name except for index.</para>
          /// </summary>
          public double SearchdEcmcPc
          {
            get { return _searchdEcmcPc; }
            set
            {
              if (CheckGeZero("SearchdEcmcPC", _searchdEcmcPc, value)) _searchdEcmcPc = value;
            }
          }

          /// <summary>
          ///   <para>Param gSearchC. The weight for the for ConductiveColor, for pkInitial. Must be >= 0</para>
          ///   <para>Corresponds 1 to 1 with the parameter in the XML configuration file, with the same name except for index.</para>
          /// </summary>
          public double SearchdEcmcTc
          {
            get { return _searchdEcmcTc; }
            set
            {
              if (CheckGeZero("SearchdEcmcTC", _searchdEcmcTc, value)) _searchdEcmcTc = value;
            }
          }

          public AcropolisParameterEnumerations.WeightTableTypes WeightTableType
          {
              get { return _weightTableType; }
              set
              {
                  if (CheckEnumeration("WeightTableType", _weightTableType, value)) _weightTableType = value;
              }
          }
        #endregion

        #region class methods
          /// <summary>
          /// Updates this instance from new calculation parameters.
          /// </summary>
          /// <param name="newCalculationParameters">The new calculation parameters.</param>
          public void Update(CalculationParameters newCalculationParameters)
          {
              // Everything is copied through the setters, so each value is checked again, and a
              // rejected one keeps this instance's value. A null argument throws
              // NullReferenceException at the first read. The lists are copied element by element,
              // so the two instances never share them. Calling Update with this same instance
              // empties the list properties, since each list setter clears before copying. Nothing
              // from the base class is copied.
              BandwidthC1Fc = newCalculationParameters.BandwidthC1Fc;
              BandwidthC1Pc = newCalculationParameters.BandwidthC1Pc;
              BandwidthC1Tc = newCalculationParameters.BandwidthC1Tc;
              BandwidthC2Fc = newCalculationParameters.BandwidthC2Fc;
              BandwidthC2Pc = newCalculationParameters.BandwidthC2Pc;
              BandwidthC2Tc = newCalculationParameters.BandwidthC2Tc;
              CanSize = newCalculationParameters.CanSize;
              DispenserDosingStandardDeviation = newCalculationParameters.DispenserDosingStandardDeviation;
              DispenserRelativeDosingStandardDeviation = newCalculationParameters.DispenserRelativeDosingStandardDeviation;
              ExcludedBasepaintIds = newCalculationParameters.ExcludedBasepaintIds;
              ExcludedPasteIds = newCalculationParameters.ExcludedPasteIds;
              HighGloss = newCalculationParameters.HighGloss;
              IlluminantObserver1 = newCalculationParameters.IlluminantObserver1;
              IlluminantObserver2 = newCalculationParameters.IlluminantObserver2;
              IncludedColorCollectionIds = newCalculationParameters.IncludedColorCollectionIds;
              LowGloss = newCalculationParameters.LowGloss;
              MaxDarkLightColorDifference = newCalculationParameters.MaxDarkLightColorDifference;
              MaxLayerCount = newCalculationParameters.MaxLayerCount;
              MaxMi = newCalculationParameters.MaxMi;
              MaxResults = newCalculationParameters.MaxResults;
              MaxdEcmc = newCalculationParameters.MaxdEcmc;
              MaxdEcmcPickColor = newCalculationParameters.MaxdEcmcPickColor;
              MediumGloss = newCalculationParameters.MediumGloss;
              // Methods must be copied before PickOnly. When the source's PickOnly is true and
              // accepted, the PickOnly setter then replaces the copied Methods with PickRecipe
              // alone. Swapping the two lines would let the copied Methods win instead.
              Methods = newCalculationParameters.Methods;
              MinDoseAmount = newCalculationParameters.MinDoseAmount;
              MinDoseFraction = newCalculationParameters.MinDoseFraction;
              PickOnly = newCalculationParameters.PickOnly;
              PreferredBasepaints = newCalculationParameters.PreferredBasepaints;
              Recipe = newCalculationParameters.Recipe;
              // Copying the number also rebuilds SampleGlossIndicatorInternal from it, since that
              // mode has no setter of its own.
              SampleGlossIndicator = newCalculationParameters.SampleGlossIndicator;
              SearchdEcmcP = newCalculationParameters.SearchdEcmcP;
              SearchdEcmcPc = newCalculationParameters.SearchdEcmcPc;
              SearchdEcmcTc = newCalculationParameters.SearchdEcmcTc;
              WeightTableType = newCalculationParameters.WeightTableType;
          }
        #endregion
    }
}
