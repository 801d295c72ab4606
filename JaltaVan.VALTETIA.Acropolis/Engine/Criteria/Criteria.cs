using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine.Criteria
{
    /// <summary>
    /// One criterion of a criteria set: a recipe property (function) that adds to the disquality
    /// of a recipe with a weight, after being scaled by its relevance and shaped by a weighing formula.
    /// </summary>
    public class Criteria : ICriteria
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the criterion</param>
        /// <param name="function">The recipe property that is weighed</param>
        /// <param name="weight">Weight of the criterion in the disquality</param>
        /// <param name="relevance">Value of the property that counts as one unit (0: the value as is)</param>
        /// <param name="weighingFormula">Formula that shapes the scaled value</param>
        /// <param name="enabled">Whether the criterion is used</param>
        public Criteria(string name, CriterionFunction function, double weight, double relevance, WeighingFormula weighingFormula, bool enabled)
        {
            // No argument is checked. A relevance of zero or less makes CriteriaCalculator use the
            // value unscaled.
            Name = name;
            Function = function;
            Weight = weight;
            Relevance = relevance;
            WeighingFormula = weighingFormula;
            Enabled = enabled;
        }

        /// <summary>
        /// Every property stays settable after construction. CriteriaSet reads Enabled and Weight
        /// again on each enumeration, so a change takes effect on the next calculation.
        /// </summary>
        public CriterionFunction Function { get; set; }

        public double Weight { get; set; }

        public WeighingFormula WeighingFormula { get; set; }

        public bool Enabled { get; set; }

        public double Relevance { get; set; }

        public string Name { get; set; }
    }
}
