/*
 * Describes a constraint on one colorant. It carries nullable minimum and maximum amounts,
 * absolute and per liter, along with must-include and must-exclude flags, a penalty and three
 * recipe counters. ChangeColorantUnits and setOriginalConstraints both take a shot size.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeFilterConstraintOnColorant : IRecipeConstraint
    {
        /// <summary>
        /// Adds a setter to ApplyConstraint, hiding the read-only ApplyConstraint inherited from
        /// IRecipeConstraint.
        /// </summary>
        bool ApplyConstraint { get; set; }

        string ColorantName { get; set; }

        double ColorantPenalty { get; set; }

        bool IsIncExclConstraintOnly { get; }

        double? MaximumColorantAmount { get; set; }

        double? MaximumColorantAmountPerLiter { get; set; }

        double? MinimumColorantAmount { get; set; }

        double? MinimumColorantAmountPerLiter { get; set; }

        bool RecipeMustExcludeColorant { get; set; }

        bool RecipeMustIncludeColorant { get; set; }

        void ChangeColorantUnits(ICaRMAShotSize newColorant);

        void setOriginalConstraints(ICaRMAShotSize currentColorant);

        int RecipeCountCompliant { get; set; }

        int RecipeCountNotApplicable { get; set; }

        int RecipeCountNotCompliant { get; set; }
    }
}
