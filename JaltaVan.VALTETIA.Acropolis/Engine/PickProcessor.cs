namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    using System;
    using System.Collections.Generic;

    using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Acropolis.Exceptions;
    using JaltaVan.VALTETIA.Acropolis.Logging;
    using JaltaVan.VALTETIA.Acropolis.Parameters;
    using JaltaVan.VALTETIA.Acropolis.Results;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.VALTETIA.Results;

    /// <summary>
    /// Ranks recipes that already exist, with no optimization. It computes contrast ratio, opacity
    /// and robustness through the caller's RecipeCollectionCalculator, then ranks with
    /// RecipesSelector in PickRecipe mode, which takes the category fallback path. An abort that
    /// arrives between the flag reset and the single check makes GetBestRecipes return null.
    /// </summary>
    internal class PickProcessor
    {
        private double _maxdEcmc = 0.0;

        private double _maxMI = 0.0;

        private int _maxLayerCount = 0;

        private volatile bool _abortNow = false;

        internal PickProcessor(
            double maxdEcmc, double maxMI, int maxLayerCount)
        {
            // A negative layer count is rejected. Zero is accepted.
            if (maxLayerCount < 0)
            {
                throw new ArgumentOutOfRangeException("maxLayerCount");
            }

            _maxdEcmc = maxdEcmc;
            _maxMI = maxMI;
            _maxLayerCount = maxLayerCount;
        }

        /// <summary>
        /// Signals the optimizer to abort current processing.
        /// </summary>
        internal void AbortInProgress()
        {
            _abortNow = true;
        }

        internal List<IRecipe> GetBestRecipes(
            int maxRecipesToReturn, double dosageStDev, double relDosageStDev, IRecipeCollection recipes, RecipeCollectionCalculator calc)
        {
            #region Check valid of input

            if (maxRecipesToReturn <= 0)
            {
                throw new ArgumentOutOfRangeException("maxRecipesToReturn");
            }

            if (recipes == null)
            {
                throw new ArgumentNullException("recipes");
            }

            if (calc == null)
            {
                throw new ArgumentNullException("calc");
            }

            #endregion Check valid of input

            // Clears any abort from an earlier call before the single check below.
            _abortNow = false;

            RecipesSelector selector = new RecipesSelector(
                _maxdEcmc,
                _maxMI,
                _maxLayerCount,
                CalculationMethod.PickRecipe);

            Logger.Log(new LogEntry(3, DateTime.Now, "PICK", "RUN", "RECIPES", "Count: " + recipes.Recipes.Count.ToString()));

            if (_abortNow)
            {
                return null;
            }

            // The list is not copied. The selector sets Category and Method on these same recipe
            // objects.
            List<IRecipe> result = recipes.Recipes;

            // The quality values are computed before selection so the selector's filters see
            // current values. Opacity uses the same layer limit that the selector applies.
            calc.CalculateContrastRatio();
            calc.CalculateOpacity(_maxLayerCount);
            calc.CalculateRobustness(dosageStDev, relDosageStDev);

            return selector.GetBestRecipes(maxRecipesToReturn, result);
        }
    }
}
