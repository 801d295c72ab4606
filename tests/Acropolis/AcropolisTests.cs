/*
 * Checks the Acropolis engine directly against a SampleBank. The constructor fills four criteria
 * sets with the same dE, price and MI criteria. It then takes the measured sample from the
 * reflectance the engine itself calculates for KnownRecipe. The tests expect FindColors and
 * CorrectRecipe to land back near 4 shots red and 8 shots yellow, CalculateRecipes to report
 * qualities that fit those criteria, and bad input to be refused. Because xUnit builds a new
 * instance per test, every test gets a fresh bank, engine and sample.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Acropolis.Exceptions;
using JaltaVan.VALTETIA.Acropolis.Parameters;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using Xunit;
using AcropolisEngine = JaltaVan.VALTETIA.Acropolis.Acropolis;
using Colorant = JaltaVan.VALTETIA.Acropolis.Colorant;
using RecipeStart = JaltaVan.VALTETIA.Acropolis.RecipeStart;

namespace Mix2WinNext.Tests.Acropolis
{
    public class AcropolisTests
    {
        // The sample is made from this recipe: white base (ml) + red and yellow (shots).
        private const string KnownRecipe = "(100):950+(1):4+(2):8";

        /// <summary>
        /// The same instance goes to the engine as both of its last two constructor arguments.
        /// FindColorsWithEachMethod adds its stored recipe and collection colour to it before
        /// searching.
        /// </summary>
        private readonly SampleBank _bank = new SampleBank();
        private readonly AcropolisEngine _acropolis;
        private readonly CriteriaSets _criteria = new CriteriaSets();
        private readonly MeasuredSample _sample;

        public AcropolisTests()
        {
            // As the caller (027 AcropolisService) constructs it: its licence key "M2W", a log folder, level, caller id.
            _acropolis = new AcropolisEngine("M2W", Path.GetTempPath(), 1, Guid.NewGuid().ToString(), _bank, _bank);
            _acropolis.Parameters.Database.BrandId = 1;
            _acropolis.Parameters.Database.ProductId = 1;
            _acropolis.Parameters.General.LoggingFolder = Path.GetTempPath();
            _acropolis.Parameters.Calculations.MaxdEcmc = 1.0;
            _acropolis.Parameters.Calculations.MaxMi = 0.7;
            // Each of the four sets gets the same three criteria, so the score is built the same
            // way whichever set a method uses. The MI criterion is added with false as its last
            // argument, and CalculateRecipesGivesQualitiesOfARecipeString expects it to add
            // nothing to OverallQuality.
            foreach (var set in new[] { _criteria.OptCriteria, _criteria.PreOptCriteria, _criteria.PickAndCalculate, _criteria.PickAndTryColo })
            {
                set.Add(new Criteria("dE", CriterionFunction.dEcmcD6510, 2, 0.5, WeighingFormula.Squared, true));
                set.Add(new Criteria("price", CriterionFunction.Price, 0.001, 0, WeighingFormula.Linear, true));
                set.Add(new Criteria("MI", CriterionFunction.MI, 1, 1, WeighingFormula.Squared, false));
            }

            // The sample is the engine's own prediction for KnownRecipe, so an exact match exists
            // at 950 white, 4 shots red and 8 shots yellow.
            _sample = new MeasuredSample(Calculate(KnownRecipe).Qualities.Reflections);
        }

        /// <summary>
        /// Fails the test unless the calculation succeeded. Single also fails it unless exactly one
        /// recipe came back. The sample defaults to null when only the qualities of the string are
        /// wanted.
        /// </summary>
        private IRecipe Calculate(string recipe, MeasuredSample sample = null)
        {
            var result = _acropolis.CalculateRecipes(sample, _criteria, recipe);
            Assert.True(result.Succeeded);
            return result.Recipes.Single();
        }

        /// <summary>
        /// Adds up the shot amounts of every paste with that ID, giving 0 when the recipe does not
        /// hold it.
        /// </summary>
        private static double Shots(IRecipe recipe, int pasteId) => recipe.Pastes.Where(p => p.ID == pasteId).Sum(p => p.Amount_Shots);

        [Theory]
        [InlineData(CalculationMethod.Undefined)] // collection colours only (PickColors)
        [InlineData(CalculationMethod.PickRecipe)]
        [InlineData(CalculationMethod.PickAndCalculate)]
        [InlineData(CalculationMethod.PickAndTryColo)]
        [InlineData(CalculationMethod.FullCombinatorial)]
        public void FindColorsWithEachMethod(CalculationMethod method)
        {
            // The caller's recipe database holds a recipe near the sample and a collection colour near it.
            _bank.StoredRecipes.Add(Calculate("(100):950+(1):3.8+(2):8.3"));
            // Only L is shifted, by 0.5, so the collection colour lies close to the sample but not
            // on it.
            _bank.StoredColors.Add(new CollectionColor { CollectionName = "C", ColorName = "Near", LabD6510 = new LabInfo(_sample.LabD65_10.L + 0.5, _sample.LabD65_10.A, _sample.LabD65_10.B) });
            // Undefined stands for the collection-colours-only search, which is checked through
            // Colors instead of Recipes.
            _acropolis.Parameters.General.CollectionColorsOnly = method == CalculationMethod.Undefined;
            _acropolis.Parameters.Calculations.PickOnly = false;
            _acropolis.Parameters.Calculations.Methods = new List<CalculationMethod> { method };

            var result = _acropolis.FindColors(_sample, _criteria);

            Assert.True(result.Succeeded);
            if (method == CalculationMethod.Undefined)
            {
                Assert.Equal("Near", Assert.Single(result.Colors).ColorName);
                return;
            }

            var best = result.Recipes.First();
            Assert.Equal(SampleBank.White, best.BasePaintID);
            // MaxdEcmc is 1.0 from the constructor, the bound every method's best recipe must
            // meet; for PickRecipe no tighter bound is asserted.
            Assert.InRange(best.Differences.dEcmcD65_10, 0, _acropolis.Parameters.Calculations.MaxdEcmc);
            if (method != CalculationMethod.PickRecipe)
            {
                // Optimised or searched: back close to the recipe the sample was made from.
                Assert.InRange(Shots(best, 1), 3.4, 4.6);
                Assert.InRange(Shots(best, 2), 7.2, 8.8);
                Assert.InRange(best.Differences.dEcmcD65_10, 0, 0.2);
            }
        }

        [Fact]
        public void CalculateRecipesGivesQualitiesOfARecipeString()
        {
            var recipe = Calculate("(100):950+(1):5+(2):8", _sample);

            Assert.Equal("White", recipe.BasePaintName);
            Assert.InRange(recipe.Qualities.LabD65_10.L, 40, 90);
            Assert.InRange(recipe.Differences.dEcmcD65_10, 0.3, 5);
            Assert.True(recipe.Qualities.Opacity >= 0);
            Assert.InRange(recipe.Qualities.ContrastRatio, 0.5, 1);
            Assert.True(recipe.Qualities.RelativePrice > 5);
            Assert.True(recipe.Qualities.Robustness > 0);
            // Writing 1000 and reading it back to 9 decimals checks that the setter round-trips
            // the value.
            recipe.BasePaintAmount_Shots = 1000;
            Assert.Equal(1000, recipe.BasePaintAmount_Shots, 9);
            // PickAndCalculate criteria (the set for the first method): 2 * (dEcmc / 0.5)^2 + 0.001 * price of the pastes.
            double price = (5 * 40 + 8 * 30) * 0.616125 / 1000;
            // Recomputes OverallQuality from the dE criterion (weight 2, relevance 0.5, squared)
            // and the price criterion (weight 0.001, linear). With a dEcmc of 1.0 the dE part
            // alone would be 2 * (1.0 / 0.5)^2 = 8.
            Assert.Equal(2 * Math.Pow(recipe.Differences.dEcmcD65_10 / 0.5, 2) + 0.001 * (price + 5), recipe.Qualities.OverallQuality, 6);
        }

        [Fact]
        public void CorrectRecipeMovesTheRecipeCloserToTheSample()
        {
            var start = new RecipeStart { BrandID = 1, ProductID = 1, BasePaintID = SampleBank.White };
            start.Colorants.Add(new Colorant(1, 2.5, "Red"));
            start.Colorants.Add(new Colorant(2, 6, "Yellow"));
            // The starting amounts of 2.5 and 6 fall short of the known 4 and 8. This difference
            // is the baseline the correction must cut to under a quarter.
            double before = Calculate("(100):950+(1):2.5+(2):6", _sample).Differences.dEcmcD65_10;

            var result = _acropolis.CorrectRecipe(_sample, start, _criteria, ColorCorrectionTypes.RecipeIsMinimum);

            Assert.True(result.Succeeded);
            var corrected = result.Recipes.First();
            Assert.True(corrected.Differences.dEcmcD65_10 < before / 4, $"{corrected.Differences.dEcmcD65_10} vs {before}");
            // With RecipeIsMinimum each colorant must stay at or above its starting amount, so the
            // shots are checked against 2.5 and 6.
            Assert.True(Shots(corrected, 1) >= 2.5 && Shots(corrected, 2) >= 6);
        }

        [Fact]
        public void RefusesUnknownInput()
        {
            // An unknown paste ID is reported through Succeeded rather than thrown.
            Assert.False(_acropolis.CalculateRecipes(_sample, _criteria, "(100):950+(9):3").Succeeded); // no paste 9 in the product bank
            // An Unknown correction type throws AcropolisException, here with an empty
            // RecipeStart.
            Assert.Throws<AcropolisException>(() => _acropolis.CorrectRecipe(_sample, new RecipeStart(), _criteria, ColorCorrectionTypes.Unknown));
            // An empty licence key makes the engine constructor throw NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new AcropolisEngine("", Path.GetTempPath(), 1, "caller", _bank, _bank)); // licence key required
        }
    }
}
