/*
 * Base for processors that search a recipe database for colours or recipes near a measured sample
 * and prepare criteria calculators for them. A search turns a dEcmc tolerance into dLab ranges
 * around the sample's D65/10 Lab value and queries the recipe database. It then computes
 * differences and drops entries beyond the tolerance. The product database field is shared state:
 * LoadProductDatabase must fill it before RetrieveRecipesFromDatabase runs. That method then swaps
 * it for a constraint-disabled instance, and CreateCriteriaCalculator later passes on whichever
 * instance is current.
 */
using System;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Engine;
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Parameters;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Optimizers.Core;
using JaltaVan.VALTETIA.Results;
using Max = JaltaVan.Valviza.ColorCalculations;
using MaxInterop = JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.VALTETIA
{
    internal class ProcessorBase
    {
        protected IRecipeDatabase _recipeDatabase;
        protected IProductDatabase _productDatabase;
        protected IProductDatabaseFactory _pdbFactory;
        protected IAcropolisParameters _parameters;
        /// <summary>
        /// Not assigned in this class; it is passed as the action label to every LogAction and
        /// LogRecipes call here.
        /// </summary>
        protected string _currentAction;
        protected CriteriaSets _criteriaSets;
        /// <summary>
        /// One shared instance, cleared and refilled by each RetrieveCollectionColorsFromDatabase
        /// call, so a later search overwrites the colours of an earlier one.
        /// </summary>
        protected ICollectionColorsInfo _colors;

        internal ProcessorBase(IAcropolisParameters parms, IRecipeDatabase rdb, IProductDatabaseFactory pdbFactory, CriteriaSets criteriaSets)
        {
            if (parms == null)
            {
                throw new ArgumentNullException("parms");
            }

            if (rdb == null)
            {
                throw new ArgumentNullException("rdb");
            }

            if (pdbFactory == null)
            {
                throw new System.ArgumentNullException("pdbFactory");
            }

            if (criteriaSets == null)
            {
                throw new System.ArgumentNullException("criteriaSets");
            }

            // All fields except _productDatabase and _currentAction are set here; _productDatabase
            // stays null until LoadProductDatabase or RetrieveRecipesFromDatabase assigns it.
            _colors = new CollectionColorsInfo();
            _recipeDatabase = rdb;
            _pdbFactory = pdbFactory;
            _parameters = parms;
            _criteriaSets = criteriaSets;
        }

        protected void LoadProductDatabase()
        {
            // Honours the configured DisableConstraints setting; RetrieveRecipesFromDatabase later
            // replaces this instance with one whose constraints are disabled.
            _productDatabase = this.GetProductDatabase(_parameters.Database.DisableConstraints);
            string version = _productDatabase.GetVersionInfo();
            Logger.Log(new LogEntry(1, DateTime.Now, "LOADPRODUCTBANK", "VERSION", "PDB-DB", version));
        }

        /// <summary>
        /// Each call asks the factory for a database for the configured brand, product and bank;
        /// only the constraint flag varies between callers.
        /// </summary>
        protected IProductDatabase GetProductDatabase(bool disableConstraints)
        {
            return _pdbFactory.GetProductDatabase
            (
                _parameters.Database.BrandId,
                _parameters.Database.ProductId,
                _parameters.Database.ProductBankDatabase,
                disableConstraints,
                _parameters
            );
        }

        protected MaxInterop.WeightTableTypes GetWeightTableType()
        {
            // Any setting other than External, including an unexpected enum value, maps to the
            // Internal weight table.
            return (_parameters.Calculations.WeightTableType != Acropolis.AcropolisParameterEnumerations.WeightTableTypes.External) ?
                Max.Interop.WeightTableTypes.Internal : Max.Interop.WeightTableTypes.External;
        }

        protected void RetrieveCollectionColorsFromDatabase(MeasuredSample sample, double searchdEcmc)
        {
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (_colors == null)
            {
                throw new ArgumentNullException("_colors");
            }

            // Clearing first means a search that finds nothing leaves the collection empty rather
            // than holding the previous search's colours.
            _colors.Clear();
            // The dLab values bound a box around the sample's Lab value for the database query;
            // the box can hold colours whose real dEcmc exceeds the tolerance, which
            // RemoveDistantColors drops afterwards.
            double[] searchdLab = new Max.FinddEcmc().dLabFromdEcmc(this.GetWeightTableType(), sample.LabD65_10.ToDoubleArray(), searchdEcmc);
            Logger.LogAction(_currentAction, 3, "SEARCHDB", "BEFORE", "FindColorss");

            // Set before each query because the same recipe database object also serves
            // RetrieveRecipesFromDatabase.
            _recipeDatabase.DisableConstraints = _parameters.Database.DisableConstraints;
            Logger.LogAction(_currentAction, 3, "SETTINGS", "DISABLECONSTRAINTS", _parameters.Database.DisableConstraints.ToString());

            int count = _recipeDatabase.FindColors(sample.LabD65_10.L, sample.LabD65_10.A, sample.LabD65_10.B, searchdLab);
            // With zero or fewer hits, nothing below runs and _colors keeps no brand or product
            // identifiers.
            if (count > 0)
            {
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "FindColors");
                _colors.Colors = _recipeDatabase.Colors;
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "SetColors");

                _colors.ProductID = _parameters.Database.ProductId;
                _colors.BrandID = _parameters.Database.BrandId;

                // Differences must exist before RemoveDistantColors, which filters on them using
                // the same searchdEcmc as the query box.
                _colors.CalculateDifferences(this.GetWeightTableType(), sample);

                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "CalculateDifferences");

                _colors.RemoveDistantColors(searchdEcmc);
            }
        }

        protected IRecipeCollection RetrieveRecipesFromDatabase(MeasuredSample sample, double searchdEcmc, string method, JaltaVan.VALTETIA.Acropolis.Databases.RecipeRetrievalHints hint)
        {
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            // A fresh collection per call, so a search with no hits returns an empty collection
            // rather than null.
            RecipeCollection recipes = new RecipeCollection();
            recipes.Clear();
            // Same dEcmc-to-dLab box as the colour search; RemoveDistantRecipes applies the exact
            // tolerance later.
            double[] searchdLab = new Max.FinddEcmc().dLabFromdEcmc(this.GetWeightTableType(), sample.LabD65_10.ToDoubleArray(), searchdEcmc);
            Logger.LogAction(_currentAction, 3, "SEARCHDB", "BEFORE", "FindRecipes");

            _recipeDatabase.DisableConstraints = _parameters.Database.DisableConstraints;
            Logger.LogAction(_currentAction, 3, "PARAMS", "DISABLECONSTRAINTS", _parameters.Database.DisableConstraints.ToString());

            int count = _recipeDatabase.FindRecipes(sample.LabD65_10.L, sample.LabD65_10.A, sample.LabD65_10.B, searchdLab, hint);
            if (count > 0)
            {
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "FindRecipes");
                recipes.Recipes = _recipeDatabase.Recipes;
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "SetRecipes");

                recipes.ProductID = _parameters.Database.ProductId;
                recipes.BrandID = _parameters.Database.BrandId;

                // Reads _productDatabase, so LoadProductDatabase must have run first; the returned
                // product is not kept here.
                _productDatabase.GetProduct(_parameters.Database.BrandId, _parameters.Database.ProductId);

                // The calculator works on the recipes collection itself, which is why the logged
                // RecipeCount values show the effect of each step.
                var calc = new RecipeCollectionCalculator(recipes, _productDatabase, this.GetWeightTableType());
                
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "BEFORE", "RemoveDoubles " + recipes.RecipeCount);
                // Duplicates are removed before any qualities are computed.
                calc.RemoveDoubles();

                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "RemoveDoubles " + recipes.RecipeCount);

                // Replaces the shared field with a constraint-disabled database, which then also
                // serves AddPasteNames and any later CreateCriteriaCalculator call.
                _productDatabase = this.GetProductDatabase(true);
                calc.CalculateBasicQualities(this.GetWeightTableType(), _productDatabase, sample.TlBackgroundReflections, sample.TlLayerThickness);
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "CalculateBasicQualities");


                // Can size is applied after basic qualities and before the differences on which
                // the distance filter relies.
                calc.ChangeCanSize(_parameters.Calculations.CanSize);
                calc.CalculateBasicDifferences(sample);
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "CalculateBasicDifferences");

                Logger.LogRecipes(this._currentAction, 4, "RETRIEVEFROMDB", recipes);

                // Filtering needs the basic differences; only recipes within searchdEcmc go on to
                // extended qualities and differences.
                calc.RemoveDistantRecipes(searchdEcmc);
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "RemoveDistantRecipes " + recipes.RecipeCount);
                calc.CalculateExtendedQualities
                (
                    _parameters.Optimizer.FcLocalCurrency2Euro,
                    this.GetWeightTableType(),
                    _parameters.Calculations.MaxDarkLightColorDifference,
                    _parameters.Calculations.MaxLayerCount
                );
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "CalculateExtendedQualities");
                calc.CalculateExtendedDifferences(sample);
                Logger.LogAction(_currentAction, 3, "SEARCHDB", "AFTER", "CalculateExtendedDifferences");

                calc.AddPasteNames(_productDatabase);
            }

            return recipes;
        }

        protected ICoreValueCalculator CreateCriteriaCalculator(MeasuredSample sample, IRecipe recipe, CalculationMethod method, RecipeCalculator calculator)
        {
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (calculator == null)
            {
                throw new ArgumentNullException("calculator");
            }

            if (_criteriaSets == null)
            {
                throw new ArgumentNullException("_currentCriterionSets");
            }

            // OptCriteria stays selected for any method not listed below; PickRecipe and
            // PickAndCalculate both use the PickAndCalculate set.
            JaltaVan.VALTETIA.Interfaces.ICriteriaSet criteria = _criteriaSets.OptCriteria;
            switch (method)
            {
                case CalculationMethod.PickRecipe:
                    criteria = criteria = _criteriaSets.PickAndCalculate;
                    break;
                case CalculationMethod.PickAndCalculate:
                    criteria = criteria = _criteriaSets.PickAndCalculate;
                    break;
                case CalculationMethod.PickAndTryColo:
                    criteria = criteria = _criteriaSets.PickAndTryColo;
                    break;
            }

            // One flag per paste plus one, for example four flags for a three-paste recipe, all
            // false, so no layer is forced.
            bool[] forceUseOfLayer = new bool[recipe.Pastes.Count + 1];
            for (int i = 0; i < forceUseOfLayer.Length; i++)
            {
                forceUseOfLayer[i] = false;
            }

            // Uses whichever product database is current, which is the constraint-disabled one
            // once RetrieveRecipesFromDatabase has found recipes.
            return new CriteriaCalculator
            (
                _productDatabase,
                calculator,
                recipe,
                sample,
                criteria,
                _parameters.Optimizer.FcLocalCurrency2Euro,
                _parameters.Calculations.DispenserDosingStandardDeviation,
                _parameters.Calculations.DispenserRelativeDosingStandardDeviation,
                _parameters.Calculations.MaxLayerCount,
                forceUseOfLayer
            );
        }
    }
}
