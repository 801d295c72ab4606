/*
 * Describes a constraint on one base paint. It carries nullable minimum and maximum bounds for
 * colorant amount, colorant cost and total cost, absolute or per liter, along with must-include
 * and must-exclude flags, a penalty and three recipe counters. ChangeBaseUnits and
 * ChangeColorantUnits take new can and shot sizes, and the SetOriginalConstraints pair takes the
 * current ones.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeFilterConstraintOnBasepaint : IRecipeConstraint
    {
        double? BaseAmount { get; set; }

        string BasepaintName { get; set; }

        double BasepaintPenalty { get; set; }

        string CanSizeName { get; set; }

        bool IsIncExclConstraintOnly { get; }

        double? MaximumColorantAmount { get; set; }

        double? MaximumColorantAmountPerLiter { get; set; }

        double? MaximumColorantCostPerLiter { get; set; }

        double? MaximumColorantPerUnitCostPerLiter { get; set; }

        double? MaximumTotalCostPerLiter { get; set; }

        double? MinimumColorantAmount { get; set; }

        double? MinimumColorantAmountPerLiter { get; set; }

        double? MinimumColorantCostPerLiter { get; set; }

        double? MinimumColorantPerUnitCostPerLiter { get; set; }

        double? MinimumTotalCostPerLiter { get; set; }

        bool RecipeMustExcludeBasepaint { get; set; }

        bool RecipeMustIncludeBasepaint { get; set; }

        /// <summary>
        /// Adds a setter to ApplyConstraint, which hides the read-only ApplyConstraint of
        /// IRecipeConstraint, so code typed as the base sees only the getter.
        /// </summary>
        bool ApplyConstraint { get; set; }

        int RecipeCountCompliant { get; set; }

        int RecipeCountNotApplicable { get; set; }

        int RecipeCountNotCompliant { get; set; }

        void ChangeBaseUnits(ICaRMACanSize newCanSize);

        void ChangeColorantUnits(ICaRMAShotSize newColorant);

        void SetOriginalConstraintsBasepaint(ICaRMACanSize currentCansize, bool openFileQue);

        void SetOriginalConstraintsColorant(ICaRMAShotSize currentColorant);
    }
}
