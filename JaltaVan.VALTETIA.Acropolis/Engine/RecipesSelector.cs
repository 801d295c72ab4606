/*
 * Filters and ranks a recipe list. For FullCombinatorial, every recipe gets category 0 and is
 * sorted by quality. For other methods, categories 1 to 4 are tried in order and the first
 * non-empty one is returned: 1 needs MI below the limit and layer count within the limit, sorted
 * by cost; 2 needs MI only, sorted by thickness; 3 needs layer count only; 4 takes everything.
 * Categories 3 and 4 are sorted with RecipeMetamereComparer. Each result is cut to the requested
 * count. The working list and the count are instance state that each call overwrites.
 */
using JaltaVan.VALTETIA.Acropolis.Parameters;

namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JaltaVan.VALTETIA.Acropolis.Collections;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Interfaces;

    internal class RecipesSelector
    {
        private double _maxdEcmc;
        private double _maxMI;
        /// <summary>
        /// Stored as a double and compared with LayerCount using less-than-or-equal.
        /// </summary>
        private double _maxLayerCount;

        private int _maxCountOfRecipesToReturn = 0;

        private CalculationMethod _method = CalculationMethod.FullCombinatorial;

        private List<IRecipe> _recipes = null;

        internal RecipesSelector(
            double maxdEcmc, double maxMI, double maxLayerCount, CalculationMethod method)
        {
            _maxdEcmc = maxdEcmc;
            _maxMI = maxMI;
            _maxLayerCount = maxLayerCount;
            _method = method;
        }

        /// <summary>
        /// A null list returns null. For other methods, an empty list also returns null because
        /// every category comes back empty, while FullCombinatorial returns the empty list.
        /// </summary>
        internal List<IRecipe> GetBestRecipes(int maxCountOfRecipesToReturn, List<IRecipe> recipes)
        {
            if (recipes != null)
            {
                _recipes = recipes;
                _maxCountOfRecipesToReturn = maxCountOfRecipesToReturn;

                // The categories run from strictest to loosest, so a recipe is reported under the
                // first category whose conditions it meets.
                if (RecipesForFC())
                {
                    return _recipes;
                }

                if (RecipesForCategory1())
                {
                    return _recipes;
                }

                if (RecipesForCategory2())
                {
                    return _recipes;
                }

                if (RecipesForCategory3())
                {
                    return _recipes;
                }

                if (RecipesForCategory4())
                {
                    return _recipes;
                }
            }

            return null;
        }

        private bool RecipesForFC()
        {
            if (_method != CalculationMethod.FullCombinatorial)
            {
                return false;
            }

            foreach (IRecipe recipe in _recipes)
            {
                recipe.Category = 0;
                recipe.Method = _method;
            }

            _recipes.Sort(new RecipeQualityComparer());
            _recipes = this.Limit(_recipes, _maxCountOfRecipesToReturn);

            return true;
        }

        /// <summary>
        /// Matching and low visibility and restricted thickness.
        /// </summary>
        /// <returns>
        /// Recipes to return.
        /// </returns>
        private bool RecipesForCategory1()
        {
            List<IRecipe> foundRecipes = new List<IRecipe>();

            foreach (IRecipe recipe in _recipes)
            {
                // The MI test is strict and the layer test inclusive. With a maximum MI of 0.5 and
                // a maximum of 2 layers, MI 0.4 with 2 layers qualifies, but MI 0.5 does not.
                if (recipe.Differences.MID65_A_10 < _maxMI && recipe.Qualities.LayerCount <= _maxLayerCount)
                {
                    foundRecipes.Add(recipe);
                    // The category is set only on recipes that pass, and they are returned
                    // whenever at least one passes.
                    recipe.Category = 1;
                    recipe.Method = _method;
                }
            }

            foundRecipes.Sort(new RecipeCostComparer());
            foundRecipes = this.Limit(foundRecipes, _maxCountOfRecipesToReturn);

            if (foundRecipes.Count > 0)
            {
                _recipes = foundRecipes;
            }

            return foundRecipes.Count > 0;
        }

        /// <summary>
        /// Matching and low visibility.
        /// </summary>
        /// <returns>
        /// Recipes to return.
        /// </returns>
        private bool RecipesForCategory2()
        {
            List<IRecipe> foundRecipes = new List<IRecipe>();

            foreach (IRecipe recipe in _recipes)
            {
                if (recipe.Differences.MID65_A_10 < _maxMI)
                {
                    foundRecipes.Add(recipe);
                    recipe.Category = 2;
                    recipe.Method = _method;
                }
            }

            foundRecipes.Sort(new RecipeThicknessComparer());
            this.Limit(foundRecipes, _maxCountOfRecipesToReturn);
            foundRecipes = this.Limit(foundRecipes, _maxCountOfRecipesToReturn);

            if (foundRecipes.Count > 0)
            {
                _recipes = foundRecipes;
            }

            return foundRecipes.Count > 0;
        }

        /// <summary>
        /// Matching and restricted thickness.
        /// </summary>
        /// <returns>
        /// Recipes to return.
        /// </returns>
        private bool RecipesForCategory3()
        {
            List<IRecipe> foundRecipes = new List<IRecipe>();

            foreach (IRecipe recipe in _recipes)
            {
                if (recipe.Qualities.LayerCount <= _maxLayerCount)
                {
                    foundRecipes.Add(recipe);
                    recipe.Category = 3;
                    recipe.Method = _method;
                }
            }

            foundRecipes.Sort(new RecipeMetamereComparer());
            foundRecipes = this.Limit(foundRecipes, _maxCountOfRecipesToReturn);

            if (foundRecipes.Count > 0)
            {
                _recipes = foundRecipes;
            }

            return foundRecipes.Count > 0;
        }

        /// <summary>
        /// Matching.
        /// </summary>
        /// <returns>
        /// Recipes to return.
        /// </returns>
        private bool RecipesForCategory4()
        {
            // Copies the whole list, so every recipe qualifies.
            List<IRecipe> foundRecipes = new List<IRecipe>(_recipes);

            foundRecipes.Sort(new RecipeMetamereComparer());
            foundRecipes = this.Limit(foundRecipes, _maxCountOfRecipesToReturn);

            if (foundRecipes.Count > 0)
            {
                // Marks every recipe in the working list as category 4, including any cut off by
                // Limit.
                foreach (IRecipe recipe in _recipes)
                {
                    recipe.Category = 4;
                    recipe.Method = _method;
                }

                _recipes = foundRecipes;
            }

            return foundRecipes.Count > 0;
        }

        private List<IRecipe> Limit(List<IRecipe> recipes, int maxRecipes)
        {
            // Below the limit, the same list instance is returned. At or above it, a new list
            // holds the first maxRecipes entries; for example, 5 sorted recipes with a maximum of
            // 3 give the first 3.
            return recipes.Count < maxRecipes ? recipes : new List<IRecipe>(recipes.Take(maxRecipes));
        }
    }
}
