using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;

using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Exceptions;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Parameters;
using JaltaVan.VALTETIA.Acropolis.Processing;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;

using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis
{
    // Acropolis public facade

    /// <summary>
    /// Main class of the Acropolis 2 library
    /// for performing color matching operations.
    /// </summary>
    public class Acropolis
    {
        #region Fields (10)

        /// <summary>
        /// One mutable parameter set is shared by all calls. The calculation methods overwrite
        /// parts of it for the duration of a call, so calls on one instance must not overlap.
        /// </summary>
        private readonly AcropolisParameters _parameters;
        private int _baseMessageID;
        private string _currentAction;
        private IMessageInfo _lastError;
        private ResourceManager _messageManager;
        private IProductDatabaseFactory _pdbFactory;
        private IRecipeDatabase _recipeDatabase;
        private CultureInfo _USCulture;
        private string _version;

        #endregion Fields

        #region Constructors (1)

        // Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="licenseKey">A valid license key</param>
        /// <param name="logFilePath">Path to the log file</param>
        /// <param name="loglevel">Log level to use with the log file</param>
        /// <param name="callerId">A unique id of the caller (e.g. computer name)</param>
        /// <param name="pdbProvider">Provides access to a product bank</param>
        /// <param name="rdb">Recipe database</param>
        /// <exception cref="NullReferenceException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="FatalException"></exception>
        public Acropolis(
            string licenseKey, 
            string logFilePath, 
            int loglevel, 
            string callerId,
            IProductDatabaseFactory pdbProvider, 
            IRecipeDatabase rdb)
        {
            // Empty strings are rejected as well as null. All five checks run before any state or
            // logging is set up.
            if (string.IsNullOrEmpty(licenseKey))
            {
                throw new NullReferenceException("licensekey");
            }

            if (string.IsNullOrEmpty(logFilePath))
            {
                throw new NullReferenceException("logFilePath");
            }

            if (string.IsNullOrEmpty(callerId))
            {
                throw new NullReferenceException("callerId");
            }

            if (pdbProvider == null)
            {
                throw new NullReferenceException("pdbProvider");
            }

            if (rdb == null)
            {
                throw new NullReferenceException("rdb");
            }

            // Runs first so that the version string and everything logged below is formatted with
            // en-US rules. Thread culture is per thread, so every public entry point repeats this
            // call.
            SetRegionalSettings();

            // Create a default parameters object
            _parameters = new AcropolisParameters();

            // Select acropolis version
            _version = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);

            // Check license key
            CheckLicenseKey(licenseKey);

            _pdbFactory = pdbProvider;
            _recipeDatabase = rdb;

            // Store caller ID (for pdb tracking)
            CallerInfo.Id = callerId;

            // _currentAction is the first field of every log entry. It is INIT while the
            // constructor runs and NONE once it finishes.
            _currentAction = "INIT";

            // Create log file
            Logger.Init(logFilePath, Convert.ToInt32(loglevel));
            // The first log entry; it is written only after Logger.Init, which every later log
            // call depends on.
            Logger.LogAction(_currentAction, 1, "ACROPOLIS", "LOG", "Opened");

            // Wait here during attach debugging
            while (File.Exists(logFilePath + @"\WaitForDebugger.txt"))
            {
                // The constructor blocks, checking once a second, for as long as the marker file
                // exists. The file is found only when logFilePath names a folder, because the
                // marker name is appended to it with a backslash.
                Thread.Sleep(1000);
            }

            Logger.LogAction(_currentAction, 2, "RUNTIME", "EXECUTINGASSEMBLY", Assembly.GetExecutingAssembly().FullName);
            Logger.LogAction(_currentAction, 2, "RUNTIME", "EXECUTINGASSEMBLY", Assembly.GetExecutingAssembly().Location);

            Logger.LogAction(_currentAction, 2, "RUNTIME", "CALLINGASSEMBLY", Assembly.GetCallingAssembly().FullName);
            Logger.LogAction(_currentAction, 2, "RUNTIME", "CALLINGASSEMBLY", Assembly.GetCallingAssembly().Location);
            
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable, for example when hosted by unmanaged code.
            if (Assembly.GetEntryAssembly() != null)
            {
                Logger.LogAction(_currentAction, 2, "RUNTIME", "ENTRYASSEMBLY", Assembly.GetEntryAssembly().FullName);
                Logger.LogAction(_currentAction, 2, "RUNTIME", "ENTRYASSEMBLY", Assembly.GetEntryAssembly().Location);
            }
            
            Logger.LogAction(_currentAction, 2, "RUNTIME", "CURRENTFOLDER", Environment.CurrentDirectory);
            Logger.LogAction(_currentAction, 2, "RUNTIME", "OS", Environment.OSVersion.ToString());
            Logger.LogAction(_currentAction, 2, "RUNTIME", "USERNAME", Environment.UserName);
            Logger.LogAction(_currentAction, 2, "RUNTIME", "MACHINENAME", Environment.MachineName);

            // Init 
            _baseMessageID = _parameters.General.AcropolisBaseMessageId;
            // _baseMessageID must be set before any message is built: GetMessage and ClearResults
            // both offset their ids from it.
            LoadMessages();
            _currentAction = "NONE";
        }

        #endregion Constructors

        #region Properties (4)

        /// <summary>
        /// Get the last error
        /// </summary>
        public IMessageInfo LastError
        {
            // Each FindColors, CorrectRecipe and CalculateRecipes call resets this to the base id
            // with empty text before any processing.
            get { return _lastError; }
        }

        /// <summary>
        /// Get a reference to the acropolis parameters object
        /// </summary>
        public IAcropolisParameters Parameters
        {
            // Returns the live object, not a copy. Changes made by the caller apply to every later
            // call.
            get { return _parameters; }
        }

        /// <summary>
        /// Get version of Acropolis version
        /// </summary>
        public string Version
        {
            // All four components of the executing assembly's version, as
            // major.minor.build.revision.
            get { return _version; }
        }

        #endregion Properties

        #region Methods (14)

        /// <summary>
        /// Perform a color matching operation based on a measured
        /// Lab and a base paint.
        /// </summary>
        /// <param name="sample">Object containing measured lab and base paint info</param>
        /// <param name="criteriaSets">Object containing allowed/disallowed paste and thinner IDs</param>
        /// <returns>Object containing recipe collection, etc</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="AcropolisException"></exception>
        public IAcropolisResult FindColors(MeasuredSample sample, CriteriaSets criteriaSets)
        {
            // Check input parameters
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (criteriaSets == null)
            {
                throw new ArgumentNullException("criteriaSets");
            }

            // Ensure valid regional settings
            SetRegionalSettings();

            // And Clear
            ClearResults();

            // A new processor is built for every call, so it always sees the current parameter
            // values.
            var processor = new AcropolisProcessor(_parameters, _recipeDatabase, _pdbFactory, criteriaSets);

            return processor.FindRecipes(sample);
        }

        /// <summary>
        /// Checks whether the current database settings allow to search for recipes
        /// </summary>
        /// <returns>True if all parameters are valid and all database objects are valid</returns>
        public bool CanSearchRecipe()
        {
            // This will trigger possible exceptions (wrong database, wrong table, access violation)
            LoadProductDatabase();

            // LoadProductDatabase is called above only to raise its exceptions and log the
            // version. Its result is discarded, and a second database is requested from the
            // factory here.
            var pdb = GetProductDatabase(_parameters.Database.DisableConstraints);

            return pdb.IsProductComplete(_parameters.Database.BrandId, _parameters.Database.ProductId);
        }

        /// <summary>
        /// Set a recipe to be corrected (supporting base paint change).
        /// </summary>
        /// <param name="sample">Object containing measured lab</param>
        /// <param name="recipe">Object containing the recipe to correct</param>
        /// <param name="criteriaSets">Object containing allowed/disallowed paste and thinner IDs</param>
        /// <param name="correctType">Enum denoting the applicable correction type</param>
        /// <returns></returns>
        public IAcropolisResult CorrectRecipe(MeasuredSample sample, RecipeStart recipe, CriteriaSets criteriaSets, ColorCorrectionTypes correctType)
        {
            // Check input parameters
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (criteriaSets == null)
            {
                throw new ArgumentNullException("criteriaSets");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("dispJob");
            }

            if (correctType == ColorCorrectionTypes.Unknown)
            {
                // The range error is wrapped in an AcropolisException rather than thrown directly.
                throw new AcropolisException("Invalid CorrectType", new ArgumentOutOfRangeException("correctType", "CorrectType must be other than Unknown"));
            }

            // Ensure valid regional settings
            SetRegionalSettings();

            // And Clear
            ClearResults();

            // Each setting is saved before it is overridden below, and all of them are put back
            // after FindRecipes.
            var useMeasurement = _parameters.General.UseLastMeasurement;
            // Only correct a single recipe
            var oldMaxResults = _parameters.Calculations.MaxResults;
            // Only use the full combinatorial search method
            var oldMethods = new List<CalculationMethod>(_parameters.Calculations.Methods);
            // Always allow a recipeCollection
            var oldCollectionColorsOnly = _parameters.General.CollectionColorsOnly;
            var oldCalculateRecipeOnly = _parameters.General.CalculateRecipeOnly;

            // A non-positive MaxResults becomes 1 and a positive one is kept, e.g. 0 -> 1, 5 -> 5.
            _parameters.Calculations.MaxResults = (oldMaxResults <= 0 ? 1 : oldMaxResults);
            _parameters.General.UseLastMeasurement = true;
            // A fresh list is used so the saved copy in oldMethods is not touched.
            _parameters.Calculations.Methods = new List<CalculationMethod>(new[] { CalculationMethod.FullCombinatorial });
            _parameters.General.CollectionColorsOnly = false;
            _parameters.General.CalculateRecipeOnly = false;

            // Store recipe to process in the parameter set
            var recipeToCorrect = new Recipe();
            // Only the three ids and the colorants are copied into the recipe. The gloss and
            // reflectance fields of RecipeStart are not part of it.
            recipeToCorrect.BasePaintID = recipe.BasePaintID;
            recipeToCorrect.ProductID = recipe.ProductID;
            recipeToCorrect.BrandID = recipe.BrandID;
            List<IPasteInfo> pastes = new List<IPasteInfo>();
            foreach (Colorant col in recipe.Colorants)
            {
                // ColorantId is a long and is narrowed to int here, so colorant ids must fit in
                // the int range.
                PasteInfo paste = new PasteInfo((int)col.ColorantId, col.CanUnits, 30d, 30d);
                paste.Name = col.ColorantName;
                
            pastes.Add(paste);
            }
            recipeToCorrect.Pastes = pastes;

            // Create processor and correct the recipe
            var processor = new AcropolisProcessor(_parameters, _recipeDatabase, _pdbFactory, criteriaSets);
            // Both properties must be set before FindRecipes, which is the call that uses them.
            processor.OriginalRecipe = recipeToCorrect;
            processor.CorrectionType = correctType;
            // If FindRecipes throws, the method exits before the restore block, and the overridden
            // values stay in _parameters.
            var results = processor.FindRecipes(sample);

            // Restore original settings
            _parameters.Calculations.MaxResults = oldMaxResults;
            _parameters.General.UseLastMeasurement = useMeasurement;
            _parameters.Calculations.Methods = oldMethods;
            _parameters.General.CollectionColorsOnly = oldCollectionColorsOnly;
            _parameters.General.CalculateRecipeOnly = oldCalculateRecipeOnly;

            return results;
        }

        /// <summary>
        /// Get an array with the ID's of all basepaints.
        /// </summary>
        public int[] GetBasePaintIDs()
        {
            // Stays null when the factory returns no product database.
            int[] result = null;

            var pdb = GetProductDatabase(_parameters.Database.DisableConstraints);
            if (pdb != null)
            {
                result = pdb.GetBasePaintIDs();
            }

            return result;
        }

        /// <summary>
        /// Calculates the color information about a given recipe
        /// </summary>
        /// <param name="sample">Object containing measured lab</param>
        /// <param name="criteriaSets">Object containing allowed/disallowed paste and thinner IDs</param>
        /// <param name="methods">Calculaton method to be used</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public IAcropolisResult CalculateRecipes(MeasuredSample sample, CriteriaSets criteriaSets, IList<CalculationMethod> methods)
        {
            // Check input parameters
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (criteriaSets == null)
            {
                throw new ArgumentNullException("criteriaSets");
            }

            if (methods == null)
            {
                throw new ArgumentNullException("methods");
            }

            if (methods.Count == 0)
            {
                // An empty method list is rejected, because it would leave the processor with no
                // method to run.
                throw new ArgumentOutOfRangeException("methods");
            }

            // Ensure valid regional settings
            SetRegionalSettings();

            // And Clear
            ClearResults();

            // Setup parameters for calculating a specific recipe
            var useMeasurement = _parameters.General.UseLastMeasurement;

            // Only calculate a single recipe
            var oldMaxResults = _parameters.Calculations.MaxResults;
            var oldMethods = new List<CalculationMethod>(_parameters.Calculations.Methods);
            var oldCollectionColorsOnly = _parameters.General.CollectionColorsOnly;
            var oldCalculateRecipeOnly = _parameters.General.CalculateRecipeOnly;

            _parameters.General.UseLastMeasurement = true;
            _parameters.Calculations.MaxResults = (oldMaxResults <= 0 ? 1 : oldMaxResults);
            _parameters.Calculations.Methods = methods;
            _parameters.General.CollectionColorsOnly = false;
            _parameters.General.CalculateRecipeOnly = false;

            // Create processor and calculate a specific recipe
            var processor = new AcropolisProcessor(_parameters, _recipeDatabase, _pdbFactory, criteriaSets);
            var results = processor.FindRecipes(sample);

            // Restore original settings
            _parameters.Calculations.MaxResults = oldMaxResults;
            _parameters.General.UseLastMeasurement = useMeasurement;
            _parameters.Calculations.Methods = oldMethods;
            _parameters.General.CollectionColorsOnly = oldCollectionColorsOnly;
            _parameters.General.CalculateRecipeOnly = oldCalculateRecipeOnly;

            return results;
        }

        /// <summary>
        /// Calculates the color information about a supplied recipe
        /// </summary>
        /// <param name="sample">Object containing measured lab</param>
        /// <param name="criteriaSets">Object containing allowed/disallowed paste and thinner IDs</param>
        /// <param name="recipeParameters">Recipe to check or null to use Parameters.Calculations.Recipe</param>  
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <remarks>For documentation see method with recipeEntries parameter</remarks>
        public IAcropolisResult CalculateRecipes(MeasuredSample sample, CriteriaSets criteriaSets, string recipeParameters)
        {
            // Check input parameters
            if (criteriaSets == null)
            {
                throw new ArgumentNullException("criteriaSets");
            }

            // Ensure valid regional settings
            SetRegionalSettings();

            // And Clear
            ClearResults();

            // Setup parameters for calculating a specific recipe
            var useMeasurement = _parameters.General.UseLastMeasurement;

            // Only calculate a single recipe
            var oldMaxResults = _parameters.Calculations.MaxResults;
            var oldMethods = new List<CalculationMethod>(_parameters.Calculations.Methods);
            var oldCollectionColorsOnly = _parameters.General.CollectionColorsOnly;
            var oldCalculateRecipeOnly = _parameters.General.CalculateRecipeOnly;
            var oldRecipe = _parameters.Calculations.Recipe;

            _parameters.General.UseLastMeasurement = true;
            // Unlike the other overload, this one forces MaxResults to exactly 1.
            _parameters.Calculations.MaxResults = 1;
            _parameters.General.CollectionColorsOnly = false;
            _parameters.General.CalculateRecipeOnly = true;

            // Inject dispensing job into the parameter set
            if (string.IsNullOrEmpty(recipeParameters))
            {
                // An empty recipeParameters falls back to the recipe already stored in Parameters.
                // If that is empty too, the four overridden settings are put back and an
                // unsuccessful result is returned without any processing. Recipe and Methods were
                // not changed, so they need no restoring.
                if (string.IsNullOrEmpty(oldRecipe))
                {
                    // We do not have a recipe we can use
                    _parameters.General.UseLastMeasurement = useMeasurement;
                    _parameters.Calculations.MaxResults = oldMaxResults;
                    _parameters.General.CollectionColorsOnly = oldCollectionColorsOnly;
                    _parameters.General.CalculateRecipeOnly = oldCalculateRecipeOnly;
                    return new AcropolisResult(false, null, null);
                }
            }
            else
            {
                // The stored recipe is replaced only for this call; oldRecipe is put back
                // afterwards.
                _parameters.Calculations.Recipe = recipeParameters;
            }

            // Create processor and calculate a specific recipe
            var processor = new AcropolisProcessor(_parameters, _recipeDatabase, _pdbFactory, criteriaSets);

            var results = processor.FindRecipes(sample);

            // Restore original settings
            _parameters.General.UseLastMeasurement = useMeasurement;
            _parameters.Calculations.MaxResults = oldMaxResults;
            _parameters.Calculations.Methods = oldMethods;
            _parameters.General.CollectionColorsOnly = oldCollectionColorsOnly;
            _parameters.General.CalculateRecipeOnly = oldCalculateRecipeOnly;
            _parameters.Calculations.Recipe = oldRecipe;

            return results;
        }

        /// <summary>
        /// Update the callerId parameter of the Acropolis
        /// </summary>
        /// <param name="callerId"></param>
        public void RefreshCallerId(string callerId)
        {
            // Id is thread-static, so this updates only the calling thread. Other threads,
            // including the one that ran the constructor, keep their own value.
            CallerInfo.Id = callerId;
        }

        #endregion Methods

        public override string ToString()
        {
            // As a side effect, this sets the calling thread's culture to en-US.
            SetRegionalSettings();
            return base.ToString();
        }

        #region Support functions

        private void CheckLicenseKey(string key)
        {
            Assembly caller = Assembly.GetCallingAssembly(); 
            Int64 callerToken = 0;
            string callerName = caller.FullName;
            for (int i = 0; i < callerName.Length; i++)
            {
                callerToken += Char.ConvertToUtf32(callerName, i); 
            }

            // R3-19040 - Deactivated the checking of the license key
        }

        private void ClearResults()
        {
            // The default "no error" state: the base message id with empty text.
            _lastError = new MessageInfo(_baseMessageID, "");
        }

        private IProductDatabase GetProductDatabase(bool disableConstraints)
        {
            // Each call asks the factory again, using the Database parameters current at that
            // moment.
            return _pdbFactory.GetProductDatabase(
                _parameters.Database.BrandId,
                _parameters.Database.ProductId,
                _parameters.Database.ProductBankDatabase,
                disableConstraints,
                _parameters);
        }

        /// <summary>
        /// Resource strings have the form "number-text" and are split at the first '-' only. For
        /// example, "12-Bad value" with a base id of 1000 gives id 1012 and the text "Bad value". A
        /// non-numeric prefix makes Convert.ToInt32 throw. A missing string, or one with no text
        /// after the dash, gives the base id with a placeholder text.
        /// </summary>
        private IMessageInfo GetMessage(string messageName)
        {
            string message = null;
            if (_messageManager != null)
            {
                message = _messageManager.GetString(messageName);
                if (!string.IsNullOrEmpty(message))
                {
                    var parts = message.Split(new[] { '-' }, 2);
                    if ((parts.Length >= 2) && (!string.IsNullOrEmpty(parts[1])))
                    {
                        return new MessageInfo(Convert.ToInt32(parts[0]) + _baseMessageID, parts[1]);
                    }
                }
            }

            return new MessageInfo(_baseMessageID, "Missing description for message " + messageName);
        }

        private void LoadMessages()
        {
            var assem = GetType().Assembly;
            // The base name must match the embedded resource name. ResourceManager loads lazily,
            // so a mismatch only shows up at the first GetString call.
            _messageManager = new ResourceManager("JaltaVan.VALTETIA.Acropolis.Strings", assem);
        }

        private IProductDatabase LoadProductDatabase()
        {
            var productDb = GetProductDatabase(_parameters.Database.DisableConstraints);

            var versionInfo = productDb.GetVersionInfo();
            // Logged at level 1, so the product bank version appears in the log at every level
            // that shows level 1 entries.
            Logger.Log(new LogEntry(1, DateTime.Now, "LOADPRODUCTBANK", "VERSION", "PDB-DB", versionInfo));

            return productDb;
        }

        private void SetRegionalSettings()
        {
            if (_USCulture == null)
            {
                // useUserOverride is false, so user customisations of en-US formats are ignored.
                // The culture object is created once per instance and reused.
                _USCulture = new CultureInfo("en-US", false);
            }
            Thread.CurrentThread.CurrentCulture = _USCulture;
        }

        #endregion Support functions
    }
}
