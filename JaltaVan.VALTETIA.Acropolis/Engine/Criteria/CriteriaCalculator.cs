using System;
using System.Globalization;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Optimizers.Core;
using JaltaVan.VALTETIA.Results;

namespace JaltaVan.VALTETIA.Acropolis.Engine.Criteria
{
    /// <summary>
    /// Objective function of the optimizer: calculates the disquality of a recipe for a set of ingredient amounts
    /// (index 0 the base paint, then the pastes, in ml) as the weighted sum of the enabled criteria of a criteria set.
    /// Each criterion value is divided by its relevance and shaped by its weighing formula; lower is better.
    /// </summary>
    internal class CriteriaCalculator : ICoreValueCalculator
    {
        #region Fields

        /// <summary>
        /// Writes every criterion value to the optimizer log when a value is calculated with logging.
        /// </summary>
        internal static bool ExtraLogging;

        private readonly RecipeCalculator _calculator;
        private readonly IRecipe _recipe;
        private readonly MeasuredSample _sample;
        private readonly ICriteriaSet _criteria;
        private readonly double _currency2Euro;
        private readonly double _doseStDev;
        private readonly double _relDoseStDev;
        private readonly int _maxLayerCount;
        private readonly bool[] _optionals;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pdb">Product database with the K/S data of the ingredients</param>
        /// <param name="calculator">Recipe calculator on the product database</param>
        /// <param name="recipe">Recipe whose amounts are varied (it is copied, not changed)</param>
        /// <param name="sample">Sample to match</param>
        /// <param name="criteria">Criteria defining the disquality</param>
        /// <param name="currency2Euro">Local currency to euro rate for the price</param>
        /// <param name="doseStDev">Dosing standard deviation of the dispenser</param>
        /// <param name="relDoseStDev">Relative dosing standard deviation of the dispenser</param>
        /// <param name="maxLayerCount">Maximum number of layers for opacity and hiding</param>
        /// <param name="optionals">Per ingredient, whether it is optional (no ingredient penalty)</param>
        internal CriteriaCalculator(IProductDatabase pdb, RecipeCalculator calculator, IRecipe recipe, MeasuredSample sample, ICriteriaSet criteria,
            double currency2Euro, double doseStDev, double relDoseStDev, int maxLayerCount, bool[] optionals)
        {
            if (pdb == null) throw new ArgumentNullException("pdb");
            if (calculator == null) throw new ArgumentNullException("calculator");
            if (recipe == null) throw new ArgumentNullException("recipe");
            if (sample == null) throw new ArgumentNullException("sample");
            if (criteria == null) throw new ArgumentNullException("criteria");

            // The optimizer's amounts are written into this copy, never into the caller's recipe.
            _recipe = Results.Recipe.Copy(recipe);
            _calculator = calculator;
            // The calculator is pointed at the copy, so from now on it computes on this copy, also
            // for any other holder of the same instance.
            _calculator.Recipe = _recipe;
            _sample = sample;
            _criteria = criteria;
            _currency2Euro = currency2Euro;
            _doseStDev = doseStDev;
            _relDoseStDev = relDoseStDev;
            _maxLayerCount = maxLayerCount;
            // The default marks no ingredient as optional. Its length is pastes plus one because
            // index 0 is the base paint, matching the amounts layout.
            _optionals = optionals ?? new bool[recipe.Pastes.Count + 1];
        }

        #endregion

        #region ICoreValueCalculator

        /// <summary>
        /// Calculates the disquality of the recipe for the given amounts.
        /// </summary>
        /// <param name="amounts">Base paint amount followed by the paste amounts (ml)</param>
        /// <returns>The disquality</returns>
        public double CalculateValue(double[] amounts)
        {
            return CalculateValue(amounts, false);
        }

        /// <summary>
        /// Calculates the disquality of the recipe for the given amounts.
        /// </summary>
        /// <param name="amounts">Base paint amount followed by the paste amounts (ml)</param>
        /// <param name="log">Write the criterion values to the optimizer log (with <see cref="ExtraLogging"/>)</param>
        /// <returns>The disquality</returns>
        public double CalculateValue(double[] amounts, bool log)
        {
            // These four steps have to come before the criteria. They load the amounts, clear old
            // reflections, and compute the reflections and D65/10 Lab that most criteria read.
            // Criteria on other illuminants compute their own Lab in GetCriterionValue.
            Results.Recipe.UpdateAmountsFromArray(_recipe, amounts);
            _recipe.Qualities.ResetReflections();
            _calculator.Calculate_Reflections(_sample.TlBackgroundReflections, _sample.TlLayerThickness);
            _calculator.Calculate_LabD65_10();

            double disquality = 0.0;
            // The weight order only changes the summation and log order; the total is the same up
            // to floating-point rounding.
            foreach (ICriteria criterion in _criteria.EnabledCriteriaSortedByWeight)
            {
                double value = GetCriterionValue(criterion.Function, amounts);
                // Worked example: value 2.0 with relevance 0.5 scales to 4.0, Squared makes 16,
                // and weight 0.5 adds 8 to the disquality.
                double scaled = criterion.Relevance > 0.0 ? value / criterion.Relevance : value;
                double contribution = criterion.Weight * Weigh(criterion.WeighingFormula, scaled);
                disquality += contribution;

                // ExtraLogging is static, so setting it affects every calculator in the process.
                // Both it and the log argument must be true.
                if (log && ExtraLogging)
                {
                    // InvariantCulture keeps a '.' decimal separator in the XML whatever the
                    // machine culture.
                    XMLLogger.Log(string.Format(CultureInfo.InvariantCulture, "<Criterion name=\"{0}\" value=\"{1}\" dq=\"{2}\"/>",
                        criterion.Name, value, contribution));
                }
            }

            return disquality;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Value of one recipe property for the current amounts; lower is better.
        /// </summary>
        private double GetCriterionValue(CriterionFunction function, double[] amounts)
        {
            // A function without a case gives 0. Logarithmic weighing turns that 0 into about
            // -744.4, a large reward rather than a neutral term.
            switch (function)
            {
                case CriterionFunction.dEcmcD6510:
                    return _calculator.Calculate_dEcmcD65_10(_sample);
                case CriterionFunction.dEcmcD6510_1_1_5:
                    return _calculator.Calculate_dEcmcD65_10(_sample, 0.2);
                case CriterionFunction.dEcmcA10:
                    _calculator.Calculate_LabA_10();
                    return _calculator.Calculate_dEcmcA_10(_sample);
                case CriterionFunction.dEcmcTL8410:
                    _calculator.Calculate_LabTL84_10();
                    return _calculator.Calculate_dEcmcTL84_10(_sample);
                case CriterionFunction.MI:
                    return _calculator.Calculate_MI_D65_10_A_10(_sample);
                case CriterionFunction.dHue_D65:
                    // The absolute value keeps a negative hue difference from lowering the
                    // disquality.
                    return Math.Abs(_calculator.Calculate_dHueD65_10(_sample));
                case CriterionFunction.NumberOfPastes:
                    return _calculator.Calculate_NumberOfPastes();
                case CriterionFunction.Price:
                    return _calculator.Calculate_Price(_currency2Euro, amounts);
                case CriterionFunction.BasePref:
                    return _recipe.BasePaintPreference;
                case CriterionFunction.IngredientPenalty:
                    return _calculator.Calculate_IngredientPenalty(_optionals);
                case CriterionFunction.Robustnuss:
                    return _calculator.Calculate_Robustness(_doseStDev, _relDoseStDev);
                case CriterionFunction.DosignErrorDe100:
                    // The return value is ignored; this criterion reads DosingErrordE2000 from the
                    // qualities after the call.
                    _calculator.Calculate_Robustness(_doseStDev, _relDoseStDev);
                    return _recipe.Qualities.DosingErrordE2000;
                case CriterionFunction.ColorInconsistancy:
                    return _calculator.Calculate_ColorInconstancy();
                case CriterionFunction.Opacity:
                    return _calculator.Calculate_Opacity(_maxLayerCount);
                case CriterionFunction.ContrastRatio:
                    // Inverted so that a higher contrast ratio scores lower; a ratio of 0.98 gives
                    // 0.02.
                    return 1.0 - _calculator.Calculate_ContrastRatio();
                case CriterionFunction.HidingThickness:
                    // As with the dosing error, the value is read from the qualities after this
                    // call.
                    _calculator.Calculate_HidingThickness(_recipe.MaxDarkLightColorDifference, _maxLayerCount);
                    return _recipe.Qualities.LayerThickness;
                case CriterionFunction.SumAbsDeltaReflection:
                    double[] recipeReflection = _recipe.Qualities.Reflections.Reflection;
                    double[] sampleReflection = _sample.Reflections.Reflection;
                    double sum = 0.0;
                    // Only the points both spectra have are compared; extra points in the longer
                    // one are ignored.
                    for (int i = 0; i < recipeReflection.Length && i < sampleReflection.Length; i++)
                    {
                        sum += Math.Abs(recipeReflection[i] - sampleReflection[i]);
                    }
                    return sum;
            }

            return 0.0;
        }

        /// <summary>
        /// Shapes a scaled criterion value by the weighing formula.
        /// </summary>
        private static double Weigh(WeighingFormula formula, double x)
        {
            // MonotizedSquared keeps the sign, so -3 gives -9. Logarithmic clamps at
            // double.Epsilon, so 0 or a negative value gives about -744.4 instead of -infinity or
            // NaN. MonitizedLogarithmic is odd-symmetric and finite: 0 gives 0 and e-1 gives 1.
            // Any other formula is linear.
            switch (formula)
            {
                case WeighingFormula.Squared:
                    return x * x;
                case WeighingFormula.MonotizedSquared:
                    return x * Math.Abs(x);
                case WeighingFormula.Logarithmic:
                    return Math.Log(Math.Max(x, double.Epsilon));
                case WeighingFormula.MonitizedLogarithmic:
                    return Math.Sign(x) * Math.Log(1.0 + Math.Abs(x));
                default:
                    return x;
            }
        }

        #endregion
    }
}
