/*
 * Runs per-recipe calculations and filters over one recipe collection. Most passes point a single
 * RecipeCalculator at each recipe through its Recipe property and then call one calculation on it.
 * The quality passes drop any recipe whose calculation returns false. The remaining methods filter
 * recipes by colour distance, dose rounding, adjacent duplicates, overall quality, database
 * validity, or the number of pastes missing from a start list. The collection handed to the
 * constructor is changed in place: elements are removed, or its Recipes list is replaced with a
 * filtered copy.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Valviza.ColorCalculations.Interop;

using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Collections;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Results
{
    /// <summary>
    /// Calculates the differences and qualities of a collection of recipes and filters out unsuitable recipes.
    /// </summary>
    internal class RecipeCollectionCalculator
    {
        #region Fields (2)
        /// <summary>
        /// The caller's collection; every pass reads and changes this same object.
        /// </summary>
        private readonly IRecipeCollection _recipes;
        private readonly WeightTableTypes _weightTableType;

        /// <summary>
        /// One calculator shared by all passes; its Recipe is reassigned before every call, so its
        /// state always belongs to the recipe set last.
        /// </summary>
        private readonly RecipeCalculator _calculator;
        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// Rejects a null collection or database before building the calculator from the weight
        /// table type and database.
        /// </summary>
        internal RecipeCollectionCalculator(IRecipeCollection recipes, IProductDatabase pdb, WeightTableTypes weightTableType)
        {
            if (recipes == null)
            {
                throw new ArgumentNullException("recipes");
            }

            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            _recipes = recipes;
            _weightTableType = weightTableType;
            _calculator = new RecipeCalculator(weightTableType, pdb);
        }
        #endregion Constructors

        #region Methods (27)
        /// <summary>
        /// Walks the recipes in order and only computes values, so none are removed and order is
        /// kept.
        /// </summary>
        internal void CalculateBasicDifferences(MeasuredSample sample)
        {
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            for (int i = 0; i < _recipes.RecipeCount; i++)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.CalculateBasicDifferences(sample);
            }
        }

        /// <summary>
        /// Same walk as the basic differences, calling the extended calculation for each recipe
        /// against the sample.
        /// </summary>
        internal void CalculateExtendedDifferences(MeasuredSample sample)
        {
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            for (int i = 0; i < _recipes.RecipeCount; i++)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.CalculateExtendedDifferences(sample);
            }
        }

        internal void ChangeCanSize(double canSize)
        {
            //the user decided that the paint contained in the can is completely filled in the tinter,
            //according to this canSize divides the recipe or the user specified quantity
            //by all the given can units
            for (int i = 0; i < _recipes.RecipeCount; i++)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.ChangeCanSize(canSize);
            }
        }

        /// <summary>
        /// The weight table type and database given here are passed per call, apart from those
        /// given to the constructor.
        /// </summary>
        internal void CalculateBasicQualities(
            WeightTableTypes weightTableType,
            IProductDatabase pdb, 
            ReflectionsInfo tlBackground, 
            double tlLayerThickness)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            // Runs from the last index down so that RemoveAt does not shift recipes not yet
            // visited. Example: with three recipes where index 1 fails, index 2 is kept, index 1
            // is removed, and index 0 is still at 0.
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                if (!_calculator.CalculateBasicRecipeQualities(weightTableType, pdb, tlBackground, tlLayerThickness))
                {
                    _recipes.Recipes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Any recipe whose extended quality calculation returns false is removed, using the same
        /// backward walk.
        /// </summary>
        internal void CalculateExtendedQualities(
            double localCurrency2Euro, 
            WeightTableTypes weightTableType, 
            double maxDarkLightColorDifference,
            int maxLayers)
        {
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                if (!_calculator.CalculateExtendedRecipeQualities(localCurrency2Euro, weightTableType, maxDarkLightColorDifference, maxLayers))
                {
                    _recipes.Recipes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Walks backwards like the filtering passes but removes nothing.
        /// </summary>
        internal void CalculateOpacity(int maxLayerCount)
        {
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.Calculate_Opacity(maxLayerCount);
            }
        }

        internal void CalculateContrastRatio()
        {
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.Calculate_ContrastRatio();
            }
        }

        internal void CalculateRobustness()
        {
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.Calculate_Robustness();
            }
        }

        /// <summary>
        /// Same pass as the overload without arguments, but passes both dosage deviations through
        /// to the calculator.
        /// </summary>
        internal void CalculateRobustness(double dosageStDev, double relDosageStDev)
        {
            for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
            {
                _calculator.Recipe = _recipes.Recipes[i];
                _calculator.Calculate_Robustness(dosageStDev, relDosageStDev);
            }
        }

        /// <summary>
        /// Overwrites the Name of every paste in every recipe with the database lookup for its ID.
        /// </summary>
        internal void AddPasteNames(IProductDatabase pdb)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            // Get name using pdb
            foreach (var rec in _recipes.Recipes)
            {
                foreach (var pnt in rec.Pastes)
                {
                    pnt.Name = pdb.GetPasteName(pnt.ID);
                }
            }
        }

        /// <summary>
        /// Replaces a null Recipes list with an empty one, so later passes that index or sort
        /// Recipes have a list to work on.
        /// </summary>
        internal void EnsureRecipeArray()
        {
            if (_recipes.Recipes == null)
            {
                _recipes.Recipes = new List<IRecipe>();
            }
        }

        /// <summary>
        /// Sorts the list, then removes recipes from the end while their dEcmcD65_10 is above the
        /// limit, stopping at the first one that is not. This only trims the tail, so it depends on
        /// the comparer putting the largest values last. Example: limit 2.0 and sorted values 0.5,
        /// 1.8, 2.4, 3.1 remove 3.1 and 2.4, then stop at 1.8.
        /// </summary>
        internal void RemoveDistantRecipes(double dEcmc)
        {
            if (_recipes != null)
            {
                Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEDISTANTRECIPES", "INFO", "START", "dE limit: " + dEcmc.ToString()));
                _recipes.Recipes.Sort(new RecipedEcmcComparer());
                for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
                {
                    // The negated test keeps a value equal to the limit, and a NaN value also
                    // stops the loop.
                    if (!(_recipes.Recipes[i].Differences.dEcmcD65_10 > dEcmc))
                    {
                        break;
                    }

                    Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEDISTANTRECIPES", "INFO", "FOUND", "dE recipe: " + _recipes.Recipes[i].Differences.dEcmcD65_10.ToString()));
                    _recipes.Recipes.Remove(_recipes.Recipes[i]);
                }
                Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEDISTANTRECIPES", "INFO", "END", "Entries left: " + _recipes.RecipeCount.ToString()));
            }
        }

        /// <summary>
        /// Copies every recipe that passes the rounding check into a new list in the original
        /// order, logging each one that fails.
        /// </summary>
        internal void RemoveFalselyRoundedRecipes(double minDoseAmount, double minDoseFraction)
        {
            if (_recipes != null)
            {
                Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEFALSELYROUNDEDRECIPES", "INFO", "START", "MDA: " + minDoseAmount.ToString() + " MDF: " + minDoseFraction.ToString() + "  Entries to check: " + _recipes.RecipeCount.ToString()));
                var list = new List<IRecipe>(_recipes.RecipeCount);
                for (int i = 0; i < _recipes.RecipeCount; i++)
                {
                    var recipe = _recipes.Recipes[i];
                    if (RoundingOK(recipe, minDoseAmount, minDoseFraction))
                    {
                        list.Add(recipe);
                    }
                    else
                    {
                        Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEFALSELYROUNDEDRECIPES", "INFO", "INACCURATE", "Recipe does not pass accuracy: " + recipe.ToString()));
                    }
                }

                Logger.Log(new LogEntry(3, DateTime.Now, "REMOVEFALSELYROUNDEDRECIPES", "INFO", "END", "Entries left: " + list.Count.ToString()));
                // Swaps in the filtered list instead of removing elements from the old one.
                _recipes.Recipes = list;
            }
        }

        /// <summary>
        /// Turns on the close-deviation check with a 2.5 percent tolerance.
        /// </summary>
        private bool RoundingOK(IRecipe recipe, double minDoseAmountShots, double minDoseFractionShots)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            return CheckMinDoseValidation(recipe, minDoseAmountShots, minDoseFractionShots, true, 2.5);
        }

        /// <summary>
        /// Returns true only if every paste passes; a null or empty paste list leaves the result
        /// false. For each paste, the fractional part of its amount is checked against the
        /// fractional part of the minimum dose fraction.
        /// </summary>
        private bool CheckMinDoseValidation(IRecipe recipe, 
            double dblMinDosAmt, double dblMinDosFrac, bool blnAllowCloseRecipeCal, double dblMaxCalRecipeDeviation)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            var valid = false;
            if ((recipe.Pastes != null) && (recipe.Pastes.Count > 0))
            {
                double intpart;
                double intpart2;

                for (int i = 0; i < recipe.Pastes.Count; i++)
                {
                    var pnt = recipe.Pastes[i];
                    // A paste below the minimum amount fails the whole recipe at once, before any
                    // fraction test.
                    if (pnt.Amount_Shots < dblMinDosAmt)
                    {
                        valid = false;
                        return valid;
                    }

                    valid = true;
                    var value = pnt.Amount_Shots;

                    double intamnt, ramnt;
                    ModF(value, out intamnt, out intpart);
                    double intamntmin, ramntmin;
                    ModF(dblMinDosFrac, out intamntmin, out ramntmin);
                    double intamntrec, ramntrec;
                    ModF(value, out intamntrec, out ramntrec);

                    // The fractions are compared in thousandths. Example: minimum fraction 0.25
                    // gives 250; amount 3.75 gives 750, and 750 % 250 = 0 passes; amount 3.6 gives
                    // 600, and 600 % 250 = 100 fails.
                    var minF = Convert.ToInt32(ramntmin * 1000);
                    var recF = Convert.ToInt32(ramntrec * 1000);

                    // With no fractional minimum, only whole amounts pass this test.
                    if (minF == 0)
                    {
                        if (recF > 0)
                        {
                            valid = false;
                        }
                        else
                        {
                            valid = true;
                        }
                    }
                    else if (recF % minF > 0)
                    {
                        valid = false;
                    }
                    else
                    {
                        valid = true;
                    }

                    // --------------------------------------
                    // Close Deviation Validation
                    // --------------------------------------
                    if (blnAllowCloseRecipeCal)
                    {
                        double recalcAmount;
                        // A minimum fraction of near zero rounds the amount's fraction to 0 or 1.
                        if (ramntmin < 0.00001)
                        {
                            if (ramntrec < 0.5)
                            {
                                recalcAmount = 0;
                            }
                            else
                            {
                                recalcAmount = 1;
                            }
                        }
                        else
                        {
                            // Otherwise the fraction is snapped to the nearest multiple of the
                            // minimum fraction, with an exact half rounding down. Example: 0.6 /
                            // 0.25 = 2.4, which snaps to 2 × 0.25 = 0.5.
                            var minAmounts = ramntrec / ramntmin;

                            double intAmountMinAmounts;
                            ModF(minAmounts, out intAmountMinAmounts, out intpart2);

                            double ramountMinAmounts;
                            ModF(minAmounts, out intamntrec, out ramountMinAmounts);

                            if (ramountMinAmounts <= 0.5)
                            {
                                recalcAmount = intAmountMinAmounts * ramntmin;
                            }
                            else
                            {
                                recalcAmount = (intAmountMinAmounts + 1) * ramntmin;
                            }
                        }
                        // The deviation is taken relative to the rebuilt amount. Example: 10.6
                        // with fraction 0.25 rebuilds to 10.5, and 0.1 / 10.5 ≈ 0.95 percent is
                        // within 2.5 percent, so the paste passes. The same fraction on 3.6 gives
                        // 0.1 / 3.5 ≈ 2.9 percent, so the earlier failure stands.
                        var recDeviation = Math.Abs(recalcAmount - ramntrec);
                        var recCalculation = intamnt + recalcAmount;

                        if (dblMaxCalRecipeDeviation > 0)
                        {
                            // Within tolerance, this makes a modulo failure pass; outside it, the
                            // earlier result is kept. A rebuilt amount of 0 divides by zero, and
                            // the comparison is then false.
                            if ((recDeviation / recCalculation) <= (dblMaxCalRecipeDeviation / 100))
                            {
                                valid = true;
                            }
                        }
                        else
                        {
                            // With no positive tolerance, only an exact fit passes, and this
                            // overrides the modulo result either way.
                            if (recDeviation == 0)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                        }
                    }

                    // The first failing paste ends the check for the whole recipe.
                    if (!valid)
                    {
                        return valid;
                    }
                }
            }

            // Reaching here with false only happens when there are no pastes.
            return valid;
        }

        /// <summary>
        /// Splits a number with Math.Floor, so for negative input the fraction stays in [0, 1).
        /// Example: -1.25 gives -2 and 0.75.
        /// </summary>
        private void ModF(double input, out double Ipart, out double Fraction)
        {
            Ipart = Math.Floor(input);
            Fraction = input - Ipart;
        }

        /// <summary>
        /// Keeps a recipe only if its extended content string differs from the last kept one. Only
        /// neighbouring duplicates are dropped, and order is kept. Example: A, A, B, A becomes A,
        /// B, A.
        /// </summary>
        internal void RemoveDoubles()
        {
            if (_recipes != null)
            {
                var uniqueIn = new List<IRecipe>(_recipes.RecipeCount);

                var recept = "";
                for (int i = 0; i < _recipes.RecipeCount; i++)
                {
                    var recipe = _recipes.Recipes[i];
                    if (Recipe.ContentStringExtended(recipe) != recept)
                    {
                        uniqueIn.Add(recipe);
                        recept = Recipe.ContentStringExtended(recipe);
                    }
                }

                _recipes.Recipes = uniqueIn;
            }
        }

        /// <summary>
        /// Removes recipes whose OverallQuality is strictly above the limit; a value equal to the
        /// limit is kept.
        /// </summary>
        internal void RemoveWithHighDisquality(double maxDisquality)
        {
            if (_recipes != null)
            {
                for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
                {
                    if (_recipes.Recipes[i].Qualities.OverallQuality > maxDisquality)
                    {
                        _recipes.Recipes.Remove(_recipes.Recipes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the database about each recipe, walking backwards, and drops those it rejects.
        /// </summary>
        internal void RemoveInvalidRecipes(IProductDatabase pdb)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            if (_recipes != null)
            {
                for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
                {
                    if (!pdb.IsValidRecipe(_recipes.Recipes[i]))
                    {
                        _recipes.Recipes.Remove(_recipes.Recipes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes any recipes for which the amount of additional colorants is greater
        /// than the max amount allowed.
        /// </summary>
        /// <param name="pastes"></param>
        /// <param name="maxAddedColorants"></param>
        internal void RemoveRecipesWithTooManyAdditionalColorants(
            List<IPasteInfo> pastes, int maxAddedColorants)
        {
            // A negative limit removes every recipe, because a count of zero already exceeds it.
            if (_recipes != null)
            {
                for (int i = _recipes.RecipeCount - 1; i >= 0; i--)
                {
                    // Compute nr. of non-start pastes in recipe
                    int additionalPastes = 0;
                    // Counts the recipe's pastes whose ID matches no entry in the start list.
                    // Counting stops once the limit is passed. Example: start IDs {1, 2}, recipe
                    // IDs {1, 3, 4} and limit 1 reach a count of 2 at ID 4, so the recipe is
                    // removed.
                    foreach (IPasteInfo recipePaste in _recipes.Recipes[i].Pastes)
                    {
                        bool startPaste = false;

                        // Check if pasteID is present in both _recipe and _pastes
                        foreach (IPasteInfo startPasteInfo in pastes)
                        {
                            if (recipePaste.ID == startPasteInfo.ID)
                            {
                                startPaste = true;
                                break;
                            }
                        }

                        // If paste not a start paste, increase count
                        if (!startPaste)
                        {
                            additionalPastes++;
                        }

                        // If count > maxAddedColorants, exit
                        if (additionalPastes > maxAddedColorants)
                        {
                            // Stopping early is enough, because exceeding the limit already
                            // decides that the recipe is removed.
                            break;
                        }
                    }

                    // If too many added paste, remove
                    if (additionalPastes > maxAddedColorants)
                    {
                        _recipes.Recipes.Remove(_recipes.Recipes[i]);
                    }
                }
            }
        }
        #endregion Methods
    }
}
