/*
 * Optimizes each candidate recipe inside a narrow band around its current paste amounts, keeps
 * those whose dEcmc stays under the configured limit, and then filters and ranks the survivors.
 * The constructor reads the limits from the parameters once. In PickAndTryColo mode,
 * GetBestRecipes first replaces the candidates with variants from GetAllRecipes. For each
 * candidate it builds bounds with CalculateBoundsConstraints, runs a new MultiCriteriaOptimizer,
 * recalculates qualities and differences, and collects the accepted recipes for
 * RecipeCollectionCalculator and RecipesSelector. AbortInProgress sets a volatile flag that is
 * checked between recipes and makes the run return null.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JaltaVan.VALTETIA.Acropolis.Databases;
    using JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
    using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
    using JaltaVan.VALTETIA.Acropolis.Engine.MCO;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Acropolis.Exceptions;
    using JaltaVan.VALTETIA.Acropolis.Logging;
    using JaltaVan.VALTETIA.Acropolis.Parameters;
    using JaltaVan.VALTETIA.Acropolis.Results;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.VALTETIA.Results;
    using JaltaVan.Valviza.ColorCalculations.Interop;
    using Acropolis = JaltaVan.VALTETIA.Acropolis;

    internal class PickAndTypeProcessor
    {
        /// <summary>
        /// After optimization, any paste amount below this threshold, including any negative
        /// amount, is set to exactly zero.
        /// </summary>
        private const double FRACTIONROUNDOFFERROR = 1e-10;

        /// <summary>
        /// Set to the upper-cased processing type in the constructor and used as the source name in
        /// every log entry.
        /// </summary>
        private string _loggingName = "NOTDEFINED";

        /// <summary>
        /// Replaced by a new instance for each recipe, so after the loop it holds the optimizer of
        /// the last recipe processed.
        /// </summary>
        private MultiCriteriaOptimizer _mcOptimizer = null;

        private ICriteriaSet _criteria = null;

        /// <summary>
        /// Acceptance threshold: a recipe is kept only if its dEcmcD65_10 is strictly below this
        /// value. It is also passed to RemoveDistantRecipes and to RecipesSelector.
        /// </summary>
        private double _maxdEcmc = 0.0;

        private double _maxMI = 0.0;

        private int _maxLayerCount = 0;

        private double _maxDarkLightDifference = 0.0;

        /// <summary>
        /// Scaled in the constructor. Used as the BoundConstraints argument and as the fraction
        /// minimum passed to Optimize.
        /// </summary>
        private double _min_ml_Fraction = 0.0;

        private double _min_ml_Amount = 0.0;

        /// <summary>
        /// Both dosing deviations are copied onto each accepted recipe before its robustness is
        /// calculated.
        /// </summary>
        private double _dosageStDev = 0.0;

        private double _relDosageStDev = 0.0;

        private IAcropolisParameters _parameters = null;

        private MeasuredSample _sample = null;

        private CalculationMethod _processingType = CalculationMethod.FullCombinatorial;

        private RecipeCalculator _calculator = null;

        private IProductDatabase _pdb = null;

        /// <summary>
        /// Volatile so the loop in GetBestRecipes reads a value written by AbortInProgress from
        /// another thread.
        /// </summary>
        private volatile bool _abortNow = false;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>PickAndTypeProcessor</c> class.
        /// </summary>
        /// <param name="sample">Target sample.</param>
        /// <param name="optCriteria">Target criteria.</param>
        /// <param name="pdb">Product database.</param>
        /// <param name="parameters">ACP parameters.</param>
        /// <param name="processingType">ACP processing type.</param>
        /// <param name="weightTableType">Weight table type.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sample"/>is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="parameters"/>is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="pdb"/>is <c>null</c>.</exception>
        internal PickAndTypeProcessor(
            MeasuredSample sample,
            ICriteriaSet optCriteria,
            IProductDatabase pdb,
            IAcropolisParameters parameters,
            CalculationMethod processingType,
            WeightTableTypes weightTableType)
        {
            // optCriteria is not checked and is passed unchanged to every MultiCriteriaOptimizer.
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            // The limits below are copied once, so later changes to the parameters do not affect
            // them. GetWeightTableType and the logging settings, however, still read _parameters
            // on every call.
            _parameters = parameters;

            _maxdEcmc = _parameters.Calculations.MaxdEcmc;
            _maxMI = _parameters.Calculations.MaxMi;
            _maxLayerCount = _parameters.Calculations.MaxLayerCount;
            _maxDarkLightDifference = _parameters.Calculations.MaxDarkLightColorDifference;

            // One calculator serves every recipe in a run, and its Recipe property is reassigned
            // before each use.
            _calculator = new RecipeCalculator(weightTableType, pdb);

            _sample = sample;
            _pdb = pdb;
            _criteria = optCriteria;

            // Same 0.616125 scaling that FullCombinatorialSettings applies to these two
            // parameters.
            _min_ml_Fraction = (_parameters.Calculations.MinDoseFraction * 0.616125);
            _min_ml_Amount = (_parameters.Calculations.MinDoseAmount * 0.616125);
            _dosageStDev = _parameters.Calculations.DispenserDosingStandardDeviation;
            _relDosageStDev = _parameters.Calculations.DispenserRelativeDosingStandardDeviation;
            _processingType = processingType;

            // For example, CalculationMethod.PickAndTryColo gives "PICKANDTRYCOLO".
            _loggingName = _processingType.ToString().ToUpper();
        }
        
        #endregion Constructors

        #region Methods
        
        /// <summary>
        /// Signals the optimizer to abort current processing.
        /// </summary>
        internal void AbortInProgress()
        {
            _abortNow = true;
        }

        /// <summary>
        /// Gets best recipes from set of recipes.
        /// </summary>
        /// <param name="maxRecipesToReturn">Maximum count of recipes to return.</param>
        /// <param name="recipes">Recipes set.</param>
        /// <param name="pricingData">pricing data.</param>
        /// <param name="c1">smallest bin fraction.</param>
        /// <param name="c2">increment of smallest bin fraction.</param>
        /// <returns>Best recipes.</returns>
        /// <exception cref="ArgumentOutOfRangeException">maxRecipesToReturn out of range.</exception>
        /// <exception cref="ArgumentNullException">_parameters is null.</exception>
        /// <exception cref="ArgumentNullException">recipes is null.</exception>
        internal List<IRecipe> GetBestRecipes(
            int maxRecipesToReturn,
            IRecipeCollection recipes,
            Dictionary<int, double> pricingData,
            double c1,
            double c2)
        {
            #region Check valid of input

            // maxRecipesToReturn must be at least 1.
            if (maxRecipesToReturn <= 0)
            {
                throw new ArgumentOutOfRangeException("maxRecipesToReturn");
            }

            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }

            if (recipes == null)
            {
                throw new ArgumentNullException("recipes");
            }

            #endregion Check valid of input

            // Clears any abort left over from an earlier run. An abort requested before this line
            // is therefore lost.
            _abortNow = false;

            // Returns before the XML logger is opened, so nothing is logged for a collection with
            // null Recipes.
            if (recipes.Recipes == null)
            {
                return null;
            }

            // The logger opened here is closed after the loop, on both the normal path and the
            // abort path.
            Logging.XMLLogger.CreateLogger(_parameters.General.LoggingFolder, _parameters.Optimizer.FcLog);

            Criteria.CriteriaCalculator.ExtraLogging = _parameters.Optimizer.FcLogExtended;
            
            // Only in PickAndTryColo mode are the candidates replaced by the one-colorant-added
            // and one-paste-removed variants. The parent recipes themselves are not optimized.
            if (_processingType == CalculationMethod.PickAndTryColo)
            {
                recipes = GetAllRecipes(recipes, c1, c2, pricingData);
            }

            List<IRecipe> result = new List<IRecipe>(recipes.Recipes.Count);

            for (int i = 0; i < recipes.RecipeCount; i++)
            {
                // The flag is checked only before each recipe, so a recipe that is already being
                // optimized runs to completion.
                if (_abortNow)
                {
                    break;
                }

                MCORecipe mcoRecipe = new MCORecipe(recipes.Recipes[i]);
                // Every colorant is marked as included before the optional and excluded states are
                // read for Optimize.
                mcoRecipe.SetColorantsState(ColorantSelectionStates.Included);

                IRecipe afterOptRecipe = null;
                // Optimize is given this copy and, on success, afterOptRecipe is copied from it.
                // The optimized amounts are taken from this object, not from the input
                // collection's recipe.
                IRecipe beforeOptRecipe = Acropolis.Results.Recipe.Copy(mcoRecipe.Recipe);

                // The bounds are centred on the recipe's current amounts, so the optimizer can
                // only adjust each paste within its band.
                BoundConstraints boundsConstraints = CalculateBoundsConstraints(mcoRecipe.Recipe, c1, c2);

                // A new optimizer per recipe means no state carries from one candidate to the
                // next. Constraints and Sample are assigned after construction.
                _mcOptimizer = new MultiCriteriaOptimizer(_criteria, null, _sample, _parameters, _pdb);
                _mcOptimizer.Constraints = boundsConstraints;
                _mcOptimizer.Sample = _sample;

                if (_mcOptimizer.Optimize(
                    beforeOptRecipe,
                    _min_ml_Amount,
                    _min_ml_Fraction,
                    10,
                    mcoRecipe.GetOptionalState(),
                    mcoRecipe.GetExcludedState(),
                    GetWeightTableType()))
                {
                    afterOptRecipe = Acropolis.Results.Recipe.Copy(beforeOptRecipe);

                    #region Update pastes

                    // Index 0 holds the base paint and indices 1 to n hold the pastes in order.
                    // This is the same layout as the bound arrays, and the array is later scored
                    // by GetQuality.
                    double[] optVariables = new double[afterOptRecipe.Pastes.Count + 1];
                    optVariables[0] = afterOptRecipe.BasePaintAmount_ml;

                    for (int j = 0; j < afterOptRecipe.Pastes.Count; j++)
                    {
                        IPasteInfo pasteInfo = afterOptRecipe.Pastes[j];
                        if (pasteInfo.Amount_ml < FRACTIONROUNDOFFERROR)
                        {
                            pasteInfo.Amount_ml = 0.0;
                        }

                        optVariables[j + 1] = pasteInfo.Amount_ml;
                    }
                    #endregion Update pastes

                    // Recipes with Database rounding keep the qualities and differences they were
                    // copied with. All other recipes get fresh objects that are recalculated
                    // against the sample.
                    if (afterOptRecipe.Rounding != Acropolis.Enumerations.RoundingState.Database)
                    {
                        afterOptRecipe.Qualities = new RecipeQualitiesInfo();
                        afterOptRecipe.Differences = new RecipeSampleDifferencesInfo();
                        _calculator.Recipe = afterOptRecipe;                        
                        _calculator.RecalculateRecipeQualities(
                            _parameters.Optimizer.FcLocalCurrency2Euro,
                            GetWeightTableType(),
                            _maxDarkLightDifference,
                            _maxLayerCount,
                            _sample.TlBackgroundReflections,
                            _sample.TlLayerThickness);

                        // When this branch runs, the dEcmcD65_10 checked below comes from these
                        // differences.
                        _calculator.CalculateBasicDifferences(_sample);
                        _calculator.CalculateExtendedDifferences(_sample);
                    }

                    LogThis(new LogEntry(3, DateTime.Now, _loggingName, "OPTRESULT", "dEcmc D65-10", "[" + i + "] " + afterOptRecipe.Differences.dEcmcD65_10.ToString("0.000000")));
                    LogThis(new LogEntry(3, DateTime.Now, _loggingName, "OPTRESULT", "Rounding", "[" + i + "] " + afterOptRecipe.Rounding));

                    // Strict comparison: with a limit of 1.0, a recipe at 0.999 is kept and one at
                    // exactly 1.0 is dropped.
                    if (afterOptRecipe.Differences.dEcmcD65_10 < _maxdEcmc)
                    {
                        afterOptRecipe.Name = "Calculated (" + afterOptRecipe.Name + ")";
                        // Needed because the Database-rounding path above never points the
                        // calculator at this recipe.
                        _calculator.Recipe = afterOptRecipe;
                        _calculator.Calculate_ContrastRatio();
                        _calculator.Calculate_Opacity(_maxLayerCount);

                        // Dosing deviations are assigned before Calculate_Robustness is called on
                        // this recipe.
                        afterOptRecipe.RelDoseStDev = _relDosageStDev;
                        afterOptRecipe.DoseStDev = _dosageStDev;

                        _calculator.Calculate_Robustness();

                        // Replaces any overall quality from the recalculation with the optimizer's
                        // score of the amounts after the small values were zeroed.
                        afterOptRecipe.Qualities.OverallQuality = _mcOptimizer.GetQuality(optVariables);

                        // The preference is copied from the source recipe, not from the optimized
                        // copy.
                        afterOptRecipe.Qualities.BasepaintPreference = mcoRecipe.Recipe.BasePaintPreference;

                        result.Add(afterOptRecipe);
                    }
                }
                else
                {
                    LogThis(new LogEntry(3, DateTime.Now, _loggingName, "OPTRESULT", "NONE", "[" + i + "] No result found"));
                }
            }

            Logging.XMLLogger.Close();

            // An abort discards every recipe collected so far.
            if (_abortNow)
            {
                return null;
            }

            #region Select best recipes

            // Replaces the Recipes list of the collection being processed. Outside PickAndTryColo
            // mode, this is the caller's own collection.
            recipes.Recipes = result;

            RecipeCollectionCalculator calc = new RecipeCollectionCalculator(recipes, _pdb, GetWeightTableType());

            // Duplicates are removed first, then recipes beyond the same dEcmc limit used for
            // acceptance.
            calc.RemoveDoubles();
            calc.RemoveDistantRecipes(_maxdEcmc);

            RecipesSelector selector = new RecipesSelector(
                _maxdEcmc,
                _maxMI,
                _maxLayerCount,
                _processingType);

            // Logs RecipeCount as it stands after the calculator calls.
            LogThis(new LogEntry(3, DateTime.Now, _loggingName, "OPTRESULT", "RECIPES", "Count: " + recipes.RecipeCount.ToString()));

            // The processing type given to the selector decides between quality ranking for
            // FullCombinatorial and the category fallback for other methods.
            return selector.GetBestRecipes(maxRecipesToReturn, recipes.Recipes);

            #endregion Select best recipes
        }

        #region Helper methods

        /// <summary>
        /// Gets the weight table type.
        /// </summary>
        /// <returns>Weight table type.</returns>
        /// <exception cref="ArgumentNullException">_parameters is null.</exception>
        private WeightTableTypes GetWeightTableType()
        {
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }

            // Only External maps to External; every other setting maps to Internal.
            return _parameters.Calculations.WeightTableType == AcropolisParameterEnumerations.WeightTableTypes.External ? WeightTableTypes.External : WeightTableTypes.Internal;
        }

        /// <summary>
        /// Calculates recipe amount per each bin bound constraint.
        /// </summary>
        /// <param name="recipe">Recipe.</param>
        /// <param name="c1">smallest bin fraction.</param>
        /// <param name="c2">increment of smallest bin fraction.</param>
        /// <returns>Bound constraint with recipe min and max amount per each bin.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="recipe"/>is <c>null</c>.</exception>
        private BoundConstraints CalculateBoundsConstraints(IRecipe recipe, double c1, double c2)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            PhysicalModel physicalModel = _pdb.GetPhysicalModel(recipe.BrandID, recipe.ProductID, recipe.BasePaintID);
            // Arrays of pastes + 1 entries, with index 0 for the base paint and i + 1 for paste i.
            BoundConstraints constraints = new BoundConstraints(recipe.Pastes.Count + 1, _min_ml_Fraction);
            
            // base
            var fraction = recipe.BasePaintAmount_ml / recipe.CanSize_ml;

            // The base paint amount is fixed, with lower bound equal to upper bound.
            constraints.LowerBounds[0] = recipe.BasePaintAmount_ml;
            constraints.UpperBounds[0] = constraints.LowerBounds[0];

            // The sum bounds allow the base amount plus the base colorant's minimum or maximum
            // paste, scaled by the fill fraction.
            constraints.LowerSumBound = constraints.LowerBounds[0] + physicalModel.BaseColorants[recipe.BasePaintID].Minpaste_ml * fraction;
            constraints.UpperSumBound = constraints.LowerBounds[0] + physicalModel.BaseColorants[recipe.BasePaintID].Maxpaste_ml * fraction;

            // pastes
            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                IPasteInfo paste = recipe.Pastes[i];
                PhysicalColorant colorant = physicalModel.PasteColorants[paste.ID];

                double minPasteAmount = colorant.Minpaste_ml * fraction;
                double maxPasteAmount = colorant.Maxpaste_ml * fraction;

                double pasteAmount = paste.Amount_Shots;

                // add extra amount to pastes
                double extraAmount = (c1 + pasteAmount * c2) * 0.6161;

                // set lower and upper bounds
                constraints.LowerBounds[i + 1] = Math.Max(minPasteAmount, paste.Amount_ml - extraAmount);
                constraints.UpperBounds[i + 1] = Math.Min(maxPasteAmount, paste.Amount_ml + extraAmount);
            }

            return constraints;
        }

        /// <summary>
        /// Extends amount of recipes by adding/removing input/colorant from recipe.
        /// </summary>
        /// <param name="recipes">Recipes.</param>
        /// <param name="c1">smallest bin fraction.</param>
        /// <param name="c2">increment of smallest bin fraction.</param>
        /// <param name="pricingData">Pricing data.</param>
        /// <returns>Extended recipes set.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="recipes"/>is <c>null</c>.</exception>
        private IRecipeCollection GetAllRecipes(
            IRecipeCollection recipes,
            double c1,
            double c2,
            Dictionary<int, double> pricingData)
        {
            if (recipes == null)
            {
                throw new ArgumentNullException("recipes");
            }

            // Capacity assumes roughly eight variants per parent.
            List<IRecipe> allRecipes = new List<IRecipe>(recipes.Recipes.Count * 8);

            // An empty input yields an empty collection.
            if (recipes.Recipes.Count > 0)
            {
                // Every parent is looked up in the one product named by the collection's brand and
                // product IDs.
                Product product = _pdb.GetProduct(recipes.BrandID, recipes.ProductID);

                foreach (IRecipe parentRecipe in recipes.Recipes)
                {
                    // Add new pastes
                    System.Collections.IDictionaryEnumerator dips = product.PhysicalModels[
                        parentRecipe.BasePaintID].PasteColorants.GetEnumerator();
                    while (dips.MoveNext())
                    {
                        var dic = (PhysicalColorant)dips.Value;
                        // Produces one variant per colorant of the base that the parent does not
                        // yet contain.
                        if (!Acropolis.Results.Recipe.HasPaste(parentRecipe, dic.Name))
                        {
                            IRecipe recipe = Acropolis.Results.Recipe.Copy(parentRecipe);

                            // Colorants without an entry in pricingData get a price of 0.
                            double price = 0.0;
                            if (pricingData.ContainsKey(dic.ID))
                            {
                                price = pricingData[dic.ID];
                            }

                            recipe.Pastes.Add(Acropolis.Results.Recipe.CreatePaste(_pdb, recipe, dic.Name, price));
                            allRecipes.Add(recipe);
                        }
                    }

                    // Remove existing pastes
                    foreach (IPasteInfo paste in parentRecipe.Pastes)
                    {
                        double pasteAmount = paste.Amount_Shots;

                        double extraAmount = c1 + pasteAmount * c2;
                        // Works in shots without the millilitre factor. A paste is removed in a
                        // variant when its band reaches below zero. With c1 = 2 and c2 = 0.1, 2
                        // shots gives 2 - 2.2 = -0.2, so a variant without the paste is made. 3
                        // shots gives 3 - 2.3 = 0.7, so no variant is made.
                        double diff = pasteAmount - extraAmount;

                        if (diff < 0)
                        {
                            IRecipe recipe = Acropolis.Results.Recipe.Copy(parentRecipe);
                            Acropolis.Results.Recipe.RemovePaste(recipe, paste.Name);
                            allRecipes.Add(recipe);
                        }
                    }
                }
            }

            // Only Recipes is set on the returned collection, and it holds variants only, not the
            // parents.
            return new RecipeCollection() { Recipes = allRecipes };
        }

        /// <summary>
        /// Log this message.
        /// </summary>
        /// <param name="logRecord">Message to log.</param>
        private void LogThis(LogEntry logRecord)
        {
            // Writes through the general Logger, separate from the XMLLogger opened in
            // GetBestRecipes.
            Logging.Logger.Log(logRecord);
        }

        #endregion Helper methods

        #endregion Methods
    }
}
