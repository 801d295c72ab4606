/*
 * Runs one recipe search for a measured sample against a recipe database and a product database,
 * choosing by parameters between picking collection colors, evaluating a single given recipe, or
 * running the configured calculation methods in order. FindRecipes connects the databases and
 * dispatches to PickRecipes, PickAndType or FullCombinatorial, which add their best recipes to the
 * shared _recipes collection. When StopAfterResults is set, the loop stops after the first method
 * that returns true. GetReflectionForRecipe temporarily overrides parameters to push one recipe
 * string through FindRecipes, then restores them. Each step saves and restores _currentAction so
 * that log entries carry the running step's tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using JaltaVan.VALTETIA.Results;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Engine;
using JaltaVan.VALTETIA.Acropolis.Parameters;
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Optimizers.Core;

namespace JaltaVan.VALTETIA
{
    /// <summary>
    /// The <code>AcropolisProcessor</code> is an internal class, which provides the logic of the Acropolis processor.
    /// </summary>
    internal class AcropolisProcessor : ProcessorBase
    {
        /// <summary>
        /// Results gathered across the methods of one FindRecipes call; the calculate-recipe branch
        /// and the method loop replace it with a new collection, but the collection-colors branch
        /// leaves it as it was.
        /// </summary>
        protected IRecipeCollection _recipes;
        /// <summary>
        /// Recipe handed to FullCombinatorialProcessor; FullCombinatorial sets it back to null
        /// after every run, so a value set through OriginalRecipe affects only the next full
        /// combinatorial run.
        /// </summary>
        private IRecipe _orgrecipe;
        /// <summary>
        /// Passed to FullCombinatorialProcessor together with the original recipe; unlike
        /// _orgrecipe it is kept across runs.
        /// </summary>
        private ColorCorrectionTypes _correctionType = ColorCorrectionTypes.RecipeIsMinimum;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcropolisProcessor"/> class.
        /// </summary>

        internal AcropolisProcessor(IAcropolisParameters parms, IRecipeDatabase rdb, IProductDatabaseFactory pdbFactory, CriteriaSets criteriaSets)
            : base(parms, rdb, pdbFactory, criteriaSets)
        {
            // Starts non-null so that the catch block in FindRecipes and SetBasePaintNames can
            // reach _recipes.Recipes before any method has run.
            _recipes = new RecipeCollection();
        }

        internal IRecipe OriginalRecipe { get => _orgrecipe; set => _orgrecipe = value; }
        internal ColorCorrectionTypes CorrectionType { get => _correctionType; set => _correctionType = value; }

        /// <summary>
        /// Sets the basecoat names of all the recipes found by Acropolis
        /// </summary>
        private void SetBasePaintNames()
        {
            // Every recipe collected so far is processed, so recipes added by earlier methods are
            // handled again each time this is called.
            foreach (IRecipe recipe in _recipes.Recipes)
            {
                Recipe.GetBasePaintName(_productDatabase, recipe);
            }
        }

        /// <summary>
        /// Calculates all recipes.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns></returns>
        internal IAcropolisResult FindRecipes(MeasuredSample sample)
        {
            // Only the calculate-recipe branch changes this; the pick, pick-and-type and full
            // combinatorial results decide stopping but leave the reported success true.
            bool result = true;

            // -1 stays in place when the search aborts, because the real duration is written only
            // on the normal path below.
            _parameters.General.FindRecipeTotalTime = -1;

            // Wall-clock start for FindRecipeTotalTime, kept apart from the Stopwatch whose figure
            // is only logged.
            DateTime saveStartTime = DateTime.Now;

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", "FindRecipes");
            Stopwatch processTimer = new Stopwatch();
            processTimer.Start();

            try
            {
                // Parameters are assigned before Connect, and the product database is loaded
                // before paste pricing is ensured for all of its paste ids, using DefaultPasteCost
                // where needed.
                _recipeDatabase.Parameters = _parameters;
                _recipeDatabase.Connect();

                LoadProductDatabase();
                _productDatabase = GetProductDatabase(_parameters.Database.DisableConstraints);
                _recipeDatabase.EnsurePastePricing(_productDatabase.GetPasteIds(), _parameters.Database.DefaultPasteCost);

                // Color Collection search
                if (_parameters.General.CollectionColorsOnly)
                {
                    // The return value of PickColors is ignored, so a colors-only search reports
                    // success unless it throws.
                    PickColors(sample);

                    Logger.LogCollectionColors(2, "RESULTS", _currentAction, _colors);

                }

                // Calculating recipe
                else if (_parameters.General.CalculateRecipeOnly)
                {
                    // Methods[0] is passed as the method; when it is FullCombinatorial,
                    // CalculateRecipe rejects a recipe whose basic quality calculation fails.
                    _recipes = new RecipeCollection();
                    result = CalculateRecipe(sample, _parameters.Calculations.Methods[0]);
                }
                else if (!_parameters.General.CalculateRecipeOnly)
                {
                    // Finding recipes
                    bool stop = false;
                    // A new collection keeps results from a previous FindRecipes call out of this
                    // one.
                    _recipes = new RecipeCollection();

                    // Methods run in list order. For example, with [PickRecipe, FullCombinatorial]
                    // and StopAfterResults true, a PickRecipes call that returns true means the
                    // full combinatorial run never starts.
                    for (int iMethod = 0; iMethod < _parameters.Calculations.Methods.Count; iMethod++)
                    {
                        CalculationMethod currentMethod = _parameters.Calculations.Methods[iMethod];

                        switch (currentMethod)
                        {
                            case CalculationMethod.PickRecipe:
                                // Pick methods pass false rather than the DisableConstraints
                                // setting, which only the full combinatorial case and the initial
                                // load honour.
                                _productDatabase = GetProductDatabase(false);
                                if (PickRecipes(sample))
                                    stop = _parameters.General.StopAfterResults;
                                break;

                            case CalculationMethod.PickAndCalculate:
                                // PickAndCalculate and PickAndTryColo share PickAndType but read
                                // separate bandwidth and search-distance parameters (Pc and Tc
                                // suffixes).
                                double c1Pc = _parameters.Calculations.BandwidthC1Pc;
                                double c2Pc = _parameters.Calculations.BandwidthC2Pc;
                                double searchdEcmcPc = _parameters.Calculations.SearchdEcmcPc;

                                _productDatabase = GetProductDatabase(false);
                                if (PickAndType(sample, "PICKANDCALC", CalculationMethod.PickAndCalculate, c1Pc, c2Pc, searchdEcmcPc))
                                    stop = _parameters.General.StopAfterResults;
                                break;

                            case CalculationMethod.PickAndTryColo:
                                double c1Tc = _parameters.Calculations.BandwidthC1Tc;
                                double c2Tc = _parameters.Calculations.BandwidthC2Tc;
                                double searchdEcmcTc = _parameters.Calculations.SearchdEcmcTc;

                                _productDatabase = GetProductDatabase(false);
                                if (PickAndType(sample, "PICKANDTRYCOLO", CalculationMethod.PickAndTryColo, c1Tc, c2Tc, searchdEcmcTc))
                                    stop = _parameters.General.StopAfterResults;
                                break;

                            case CalculationMethod.FullCombinatorial:
                                _productDatabase = GetProductDatabase(_parameters.Database.DisableConstraints);
                                if (FullCombinatorial(sample))
                                    stop = _parameters.General.StopAfterResults;
                                break;
                        }

                        if (stop)
                            break;
                    }

                    // Logs the combined results of every method that ran.
                    Logger.LogRecipes(_currentAction, 2, "RESULTS", _recipes);
                }
            }
            catch (Exception)
            {
                // Any exception from the steps above ends here. The recipes are cleared, timing
                // and base paint naming are skipped, and a failed result with empty lists is
                // returned.
                _recipes.Recipes = new List<IRecipe>();

                Logger.LogAction(_currentAction, 1, "ERROR", "FINDRECIPE", "ABORTED");
                // Reset to NONE, as on the normal path, so later log entries are not tagged with
                // the aborted step.
                _currentAction = "NONE";

                return new AcropolisResult(false);
            }

            processTimer.Stop();

            Logger.LogAction(_currentAction, 1, "INFO", "FINDRECIPE",
                String.Format("FindRecipes took {0} ms.", processTimer.ElapsedMilliseconds));

            // returning result
            if (_parameters.General.CollectionColorsOnly)
            {
                // Only the list for the active mode is guaranteed non-null here; AcropolisResult
                // separately replaces any null list with an empty one.
                if (_colors.Colors == null)
                    _colors.Colors = new List<IColorCollectionInfo>();
            }
            else
            {
                if (_recipes.Recipes == null)
                    _recipes.Recipes = new List<IRecipe>();
            }

            // Measured from before the first log call, so it also includes logging time that the
            // Stopwatch figure leaves out.
            TimeSpan saveDuration = DateTime.Now - saveStartTime;
            _parameters.General.FindRecipeTotalTime = saveDuration.TotalMilliseconds;

            _currentAction = "NONE";

            // Set the basecoat names of all the recipes found by Acropolis
            SetBasePaintNames();

            // _colors is passed even for recipe searches; the result then carries whatever colors
            // it holds.
            return new AcropolisResult(result, _recipes, _colors);
        }

        /// <summary>
        /// Gets the reflection for the given recipe (that has been calculated by the recipe calculator)
        /// </summary>
        /// <param name="recipe">The scaled recipe.</param>
        /// <param name="sample">The sample.</param>
        /// <returns>The reflection for the given recipe</returns>
        internal IAcropolisResult GetReflectionForRecipe(string recipe, MeasuredSample sample)
        {
            // Every parameter this method overrides is saved first, so the caller's settings are
            // restored after the search.
            bool useLastMeasurement = _parameters.General.UseLastMeasurement;
            int maxResults = _parameters.Calculations.MaxResults;
            IList<CalculationMethod> calcMethods = _parameters.Calculations.Methods;

            // A new list is assigned instead of clearing the old one, so the caller's Methods list
            // is restored untouched. FullCombinatorial becomes Methods[0], which CalculateRecipe
            // uses to reject recipes whose basic quality calculation fails.
            _parameters.Calculations.Methods = new List<CalculationMethod>();
            _parameters.Calculations.Methods.Add(CalculationMethod.FullCombinatorial);

            bool collectionColorsOnly = _parameters.General.CollectionColorsOnly;
            bool calculateRecipeOnly = _parameters.General.CalculateRecipeOnly;
            string tempParamsRecipe = _parameters.Calculations.Recipe;

            // Forces the calculate-recipe branch of FindRecipes with at most one result.
            _parameters.General.UseLastMeasurement = true;
            _parameters.Calculations.MaxResults = 1;
            _parameters.General.CollectionColorsOnly = false;
            _parameters.General.CalculateRecipeOnly = true;

            IAcropolisResult result = null;

            // An empty argument falls back to the stored Calculations.Recipe; if that is empty
            // too, a failed result is returned without running FindRecipes.
            if (string.IsNullOrEmpty(recipe))
            {
                if (string.IsNullOrEmpty(tempParamsRecipe))
                {
                    result = new AcropolisResult(false);
                }
            }
            else
            {
                _parameters.Calculations.Recipe = recipe;
            }

            // Errors inside FindRecipes' try block come back as a failed result rather than an
            // exception, so the restore steps below run in those cases.
            if (result == null)
                result = FindRecipes(sample);

            _parameters.General.UseLastMeasurement = useLastMeasurement;
            _parameters.Calculations.MaxResults = maxResults;
            _parameters.Calculations.Methods = calcMethods;

            _parameters.General.CollectionColorsOnly = collectionColorsOnly;
            _parameters.General.CalculateRecipeOnly = calculateRecipeOnly;
            _parameters.Calculations.Recipe = tempParamsRecipe;

            return result;
        }

        #region Private methods

        /// <summary>
        /// Picks the colors from the database
        /// </summary>
        /// <param name="sample">The sample to get the recipe for</param>
        /// <returns>true if successful otherwise false</returns>
        private bool PickColors(MeasuredSample sample)
        {
            // Inside FindRecipes this exception is caught and turned into a failed result.
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            string oldAction = _currentAction;
            _currentAction = "PICKCOLOR";

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", "PickColors");

            // get collection colors
            RetrieveCollectionColorsFromDatabase(sample, _parameters.Calculations.MaxdEcmcPickColor);

            // Logs the raw colors returned by the database before picking.
            Logger.LogCollectionColors(3, "DBRESULT", _currentAction, _colors);

            // Colors are filtered by MaxdEcmcPickColor and at most MaxResults of the best are
            // kept.
            PickColorProcessor colorProcessor = new PickColorProcessor(_parameters.Calculations.MaxdEcmcPickColor);
            List<IColorCollectionInfo> colorCollection = colorProcessor.GetBestColors(_parameters.Calculations.MaxResults, _colors.Colors);

            Logger.LogCollectionColors(3, "PICKCOLORRESULT", _currentAction, _colors);

            // Restores the caller's action tag before returning.
            _currentAction = oldAction;

            // return the recipe collection
            if (colorCollection != null)
            {
                // The database list stays in _colors when the processor returns null.
                _colors.Colors = colorCollection;
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Calculates the recipe.
        /// </summary>
        /// <param name="sample">The sample to get the recipe for</param>
        /// <param name="method">The calculation method</param>
        /// <returns>true if recipe found otherwise false</returns>
        private bool CalculateRecipe(MeasuredSample sample, CalculationMethod method)
        {
            // The action tag is restored only on the normal path; the early return for an invalid
            // part leaves it set to CALCULATERECIPE.
            string oldAction = _currentAction;
            _currentAction = "CALCULATERECIPE";

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", "CalculateRecipe");

            // parse recipe
            string recipe = _parameters.Calculations.Recipe;
            // The recipe string is a '+'-separated list of "formula:amount" parts, with the base
            // paint first. For example, "(12):800+Black:2.5" gives base paint id 12 with 800 ml,
            // then paste Black with 2.5. A part without ':' throws at partParts[1].
            string[] recipeParts = recipe.Split('+');

            Recipe calcRecipe = new Recipe();

            calcRecipe.BrandID = _parameters.Database.BrandId;
            calcRecipe.ProductID = _parameters.Database.ProductId;
            calcRecipe.Name = recipe;

            // create recipe calculator
            RecipeCalculator calculator = new RecipeCalculator(GetWeightTableType(), _productDatabase);

            // The can size is multiplied by 1000; a CanSize of 1 gives CanSize_ml 1000.
            calcRecipe.CanSize_ml = _parameters.Calculations.CanSize * 1000;

            // arrays for recipe quantities
            Dictionary<int, double> booths = _recipeDatabase.PricingData;
            // Indexed like recipeParts: slot 0 holds the base paint amount and later slots the
            // paste amounts. The array is passed to the criteria calculator for the overall
            // quality.
            double[] recipeAmounts = new double[recipeParts.Length];
            List<IPasteInfo> pasteInfos = new List<IPasteInfo>();
            bool allValid = true;

            for (int iPart = 0; iPart < recipeParts.Length; iPart++)
            {
                string[] partParts = recipeParts[iPart].Split(':');
                string formula = partParts[0];
                string amount = partParts[1];

                // get componentId and name
                if (formula.StartsWith("("))
                {
                    // A parenthesised number is an id. It is looked up as a base paint name for
                    // the first part and as a paste name otherwise; non-numeric text makes
                    // Convert.ToInt32 throw.
                    int colorPasteID = Convert.ToInt32(formula.Trim('(', ')'));

                    if (iPart == 0)
                        formula = _productDatabase.GetBasePaintName(colorPasteID);
                    else
                        formula = _productDatabase.GetPasteName(colorPasteID);
                }
                else if (formula.IndexOf("(") > 0)
                {
                    // "Name(extra)" is cut to "Name". IndexOf must be above 0 because a leading
                    // '(' was handled in the branch above.
                    formula = formula.Split('(')[0];
                }

                // A name of "-1" marks a part that could not be resolved. The whole recipe is
                // rejected, and nothing is added to _recipes.
                if (formula == "-1")
                {
                    allValid = false;
                    break;
                }

                if (iPart == 0)
                {
                    // basepaint quantities are in milliliters
                    calcRecipe.BasePaintID = _productDatabase.GetBasePaintID(formula);
                    double c0 = 0;

                    // Parsed with the invariant culture and NumberStyles.Any, so '.' is the
                    // decimal point and ',' a group separator: "2,5" becomes 25. Text that cannot
                    // be parsed gives 0.
                    if (!Double.TryParse(amount, System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture, out c0))
                        c0 = 0;

                    calcRecipe.BasePaintAmount_ml = c0;
                    // The price is fetched after the id and amount are set, because BasePaintPrice
                    // receives the whole recipe.
                    calcRecipe.BasePaintPrice = _recipeDatabase.BasePaintPrice(calcRecipe);
                    recipeAmounts[iPart] = c0;
                }
                else
                {
                    int formulaID = _productDatabase.GetPasteID(formula);

                    double d = 0;
                    if (!Double.TryParse(amount, System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture, out d))
                        d = 0;

                    double pasteCost = 0;
                    // A paste without an entry in the pricing data costs 0, and that cost is
                    // passed for both price arguments.
                    if (booths.ContainsKey(formulaID))
                        pasteCost = booths[formulaID];

                    PasteInfo pasteCalcInfo = new PasteInfo(formulaID, formula, d, pasteCost, pasteCost, _productDatabase.GetPasteDqPenalty(formulaID));
                    pasteInfos.Add(pasteCalcInfo);

                    // The amount is read back from PasteInfo rather than from d, so the array
                    // holds whatever PasteInfo stores.
                    recipeAmounts[iPart] = pasteCalcInfo.Amount_ml;
                }
            }

            // check that all base paints and formulas were found from the database
            // there were problems in the parsing of the recipe
            if (!allValid)
                return false;

            calcRecipe.Pastes = pasteInfos;
            calculator.Recipe = calcRecipe;

            // calculate 
            bool qualityCalculateOk = calculator.CalculateBasicRecipeQualities(GetWeightTableType(), _productDatabase,
                sample != null ? sample.TlBackgroundReflections : null, sample != null ? sample.TlLayerThickness : 0);

            // if recipe is too far away from sample, recipe is no good for fullcombinatorial
            // return false
            if (!qualityCalculateOk && method == CalculationMethod.FullCombinatorial)
                return false;

            // Extended qualities are still calculated when the basic calculation failed, as long
            // as the method is not FullCombinatorial.
            calculator.CalculateExtendedRecipeQualities(_parameters.Optimizer.FcLocalCurrency2Euro, GetWeightTableType(),
                _parameters.Calculations.MaxDarkLightColorDifference, _parameters.Calculations.MaxLayerCount);

            // The sample may be null here, since this method has no null check. Differences and
            // overall quality are then skipped, and the basic calculation receives null
            // reflections and thickness 0.
            if (sample != null)
            {
                calculator.CalculateBasicDifferences(sample);
                calculator.CalculateExtendedDifferences(sample);
            }

            // Opacity, contrast ratio, robustness and price are calculated with or without a
            // sample.
            calculator.Calculate_Opacity(_parameters.Calculations.MaxLayerCount);
            calculator.Calculate_ContrastRatio();
            calculator.Calculate_Robustness(_parameters.Calculations.DispenserDosingStandardDeviation, _parameters.Calculations.DispenserRelativeDosingStandardDeviation);
            calculator.Calculate_Price(_parameters.Optimizer.FcLocalCurrency2Euro);

            // Without a sample, OverallQuality keeps whatever value Recipe starts with.
            if (sample != null)
            {
                // calculate overall quality
                ICoreValueCalculator criteriaCalculator = CreateCriteriaCalculator(sample, calcRecipe, method, calculator);
                calcRecipe.Qualities.OverallQuality = criteriaCalculator.CalculateValue(recipeAmounts);
            }

            // A one-element collection is built only so the logger receives an IRecipeCollection.
            List<IRecipe> recipeCollection = new List<IRecipe>();
            recipeCollection.Add(calcRecipe);

            RecipeCollection collection = new RecipeCollection();
            collection.Recipes = recipeCollection;

            Logger.LogRecipes(_currentAction, 3, "CALCULATERECIPE", collection);

            _currentAction = oldAction;

            // add result to total results
            if (calcRecipe != null)
            {
                if (_recipes.Recipes == null)
                    _recipes.Recipes = new List<IRecipe>();

                // The recipe is appended to the results of earlier methods rather than replacing
                // them.
                _recipes.Recipes.Add(calcRecipe);

                // Set the basecoat names of all the recipes found by Acropolis
                SetBasePaintNames();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the recipes from the database
        /// </summary>
        /// <param name="sample">The sample to get the recipe for</param>
        /// <returns>true if successful otherwise false</returns>
        private bool PickRecipes(MeasuredSample sample)
        {
            // parameter check
            if (sample == null)
            {
                // Inside FindRecipes this exception becomes a failed result, and recipes from
                // earlier methods are cleared.
                throw new ArgumentNullException("sample");
            }

            string previousAction = _currentAction;
            _currentAction = "PICK";

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", "PickRecipes");

            // get a set of recipes in delta-e distance for the sample
            IRecipeCollection rawCollection = RetrieveRecipesFromDatabase(sample, _parameters.Calculations.SearchdEcmcP, "Pick",
                RecipeRetrievalHints.RecipesAndCollectionColors);

            // Logs the raw recipes found within SearchdEcmcP of the sample, including collection
            // colors.
            Logger.LogRecipes(_currentAction, 3, "DBRESULT", rawCollection);

            // calculate the recipes against the sample
            RecipeCollectionCalculator rcCalculator = new RecipeCollectionCalculator(rawCollection, _productDatabase, GetWeightTableType());
            // The retrieved set is narrowed again with MaxdEcmc, then recipes are removed
            // according to the minimum dose amount and fraction.
            rcCalculator.RemoveDistantRecipes(_parameters.Calculations.MaxdEcmc);
            rcCalculator.RemoveFalselyRoundedRecipes(_parameters.Calculations.MinDoseAmount, _parameters.Calculations.MinDoseFraction);

            Logger.LogRecipes(_currentAction, 3, "RANGERESULT", rawCollection);

            // Get the best recipes for the given sample from the given collection
            PickProcessor pickProcessor = new PickProcessor(
                _parameters.Calculations.MaxdEcmc, _parameters.Calculations.MaxMi, _parameters.Calculations.MaxLayerCount);
            // At most MaxResults recipes are chosen, using MaxdEcmc, MaxMi, MaxLayerCount and the
            // dispenser dosing deviations.
            List<IRecipe> bestRecipeCollection = pickProcessor.GetBestRecipes(
                _parameters.Calculations.MaxResults,
                _parameters.Calculations.DispenserDosingStandardDeviation,
                _parameters.Calculations.DispenserRelativeDosingStandardDeviation,
                rawCollection,
                rcCalculator);

            // The picked list replaces the raw one, so the log below shows only the chosen
            // recipes.
            rawCollection.Recipes = bestRecipeCollection;
            Logger.LogRecipes(_currentAction, 3, "PICKRESULT", rawCollection);

            _currentAction = previousAction;

            // With PickOnly the picked list replaces all earlier results instead of being
            // appended, and the method returns true even when that list is null.
            if (_parameters.Calculations.PickOnly)
            {
                _recipes.Recipes = bestRecipeCollection;

                // Set the basecoat names of all the recipes found by Acropolis
                SetBasePaintNames();

                return true;
            }
            else
            {
                // add result to total results
                if (bestRecipeCollection != null)
                {
                    // Without PickOnly, true is returned whenever the processor gives a list, even
                    // an empty one, which is enough to trigger StopAfterResults.
                    if (_recipes.Recipes == null)
                        _recipes.Recipes = new List<IRecipe>();
                    _recipes.Recipes.AddRange(bestRecipeCollection);

                    // Set the basecoat names of all the recipes found by Acropolis
                    SetBasePaintNames();

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Shared by PickAndCalculate and PickAndTryColo, which differ in actionName, method and
        /// the bandwidth and distance values. Recipes retrieved within searchdEcmc are filtered and
        /// ranked by PickAndTypeProcessor, and the best are appended to _recipes.
        /// </summary>
        private bool PickAndType(MeasuredSample sample, string actionName, CalculationMethod method,
            double c1, double c2, double searchdEcmc)
        {
            // parameter check
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }
            else if (_criteriaSets == null)
            {
                // This exception carries the name "_currentCriterionSets" rather than the field
                // name.
                throw new ArgumentNullException("_currentCriterionSets");
            }
            else if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentNullException("actionName");
            }

            string previousAction = _currentAction;
            _currentAction = actionName;

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", method.ToString());

            // "PickAndCalculate" is passed as the retrieval label for both methods, and only
            // recipes are requested, without collection colors.
            IRecipeCollection rawCollection = RetrieveRecipesFromDatabase(sample, searchdEcmc, "PickAndCalculate", RecipeRetrievalHints.RecipesOnly);

            Logger.LogRecipes(_currentAction, 3, "DBRESULT", rawCollection);

            // Do prefiltering for recipes. Recipes enough far away from the sample are removed before
            // any heavy work is done
            RecipeCollectionCalculator rcCalculator = new RecipeCollectionCalculator(rawCollection, _productDatabase, GetWeightTableType());
            // The same searchdEcmc used for retrieval is applied again as a filter, followed by
            // removal of recipes the product database rejects.
            rcCalculator.RemoveDistantRecipes(searchdEcmc);
            rcCalculator.RemoveInvalidRecipes(_productDatabase);

            Logger.LogRecipes(_currentAction, 3, "RANGERESULT", rawCollection);

            // Both methods use the PickAndCalculate criteria set; the method argument is what
            // tells the processor which kind to run.
            PickAndTypeProcessor pickAndTypeProcessor = new PickAndTypeProcessor(
                sample, _criteriaSets.PickAndCalculate, _productDatabase, _parameters, method, GetWeightTableType());
            // c1 and c2 are the method's bandwidths, and the pricing data supplies paste costs.
            List<IRecipe> bestRecipeCollection = pickAndTypeProcessor.GetBestRecipes(
                _parameters.Calculations.MaxResults, rawCollection,
                _recipeDatabase.PricingData, c1, c2);

            // update the recipecollection
            rawCollection.Recipes = bestRecipeCollection;

            // The log tag is built from actionName, for example "PICKANDCALCRESULT".
            Logger.LogRecipes(_currentAction, 3, actionName + "RESULT", rawCollection);

            _currentAction = previousAction;

            // add result to total results
            if (bestRecipeCollection != null)
            {
                if (_recipes.Recipes == null)
                    _recipes.Recipes = new List<IRecipe>();
                _recipes.Recipes.AddRange(bestRecipeCollection);

                // Set the basecoat names of all the recipes found by Acropolis
                SetBasePaintNames();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds recipes from the product database with FullCombinatorialProcessor, guided by the
        /// optimisation criteria and the optional original recipe, and appends them to _recipes.
        /// </summary>
        private bool FullCombinatorial(MeasuredSample sample)
        {
            // parameter check
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }
            else if (_criteriaSets == null)
            {
                throw new ArgumentNullException("_currentCriterionSets");
            }

            string oldAction = _currentAction;
            _currentAction = "FULLCOMBINATORIAL";

            Logger.LogAction(_currentAction, 3, "PROGRESS", "STARTED", "FullCombinatorial");

            if (_criteriaSets == null)
            {
                Logger.LogAction(_currentAction, 1, "PROGRESS", "ERROR", "No criterionset file given.");
                throw new ApplicationException("Parameter criteriasetfilename has not been set");
            }

            // Only the optimisation criteria are required; the pre-optimisation criteria may be
            // null.
            ICriteriaSet optCriteria = _criteriaSets.OptCriteria;
            ICriteriaSet preOptCriteria = _criteriaSets.PreOptCriteria;

            if (optCriteria == null)
            {
                Logger.LogAction(_currentAction, 1, "PROGRESS", "ERROR", "No criterionset defined.");
                throw new ApplicationException("optCriteria missing in criteriaset file");
            }

            // _productDatabase was set from DisableConstraints in FindRecipes, while Run also
            // receives GetProductDatabase(true).
            FullCombinatorialProcessor cProcessor = new FullCombinatorialProcessor(sample, optCriteria, preOptCriteria, _productDatabase, _recipeDatabase,
                _parameters, _orgrecipe, _correctionType);
            List<IRecipe> recipeCollection = cProcessor.Run(_parameters.Calculations.MaxResults, GetProductDatabase(true));

            // Cleared after each run, so OriginalRecipe must be set again before another
            // correction.
            _orgrecipe = null;
            RecipeCollection collection = new RecipeCollection();
            collection.Recipes = recipeCollection;

            Logger.LogRecipes(_currentAction, 3, "FULLCOMBINATORIAL", collection);


            _currentAction = oldAction;

            // add result to total results
            if (recipeCollection != null)
            {
                // A null list returns false; an empty list still returns true and can stop the
                // method loop.
                if (_recipes.Recipes == null)
                    _recipes.Recipes = new List<IRecipe>();
                _recipes.Recipes.AddRange(recipeCollection);

                // Set the basecoat names of all the recipes found by Acropolis
                SetBasePaintNames();

                return true;
            }

            return false;
        }

        #endregion
    }
}
