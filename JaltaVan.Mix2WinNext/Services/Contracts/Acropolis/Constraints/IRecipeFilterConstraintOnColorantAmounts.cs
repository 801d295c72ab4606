/*
 * Extends the colorant constraint with a base paint name. It redeclares five inherited members
 * with the same signatures, which hide the inherited ones.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeFilterConstraintOnColorantAmounts : IRecipeFilterConstraintOnColorant
    {
        bool ApplyConstraint { get; set; }

        string ColorantName { get; set; }

        double ColorantPenalty { get; set; }

        double? MaximumColorantAmountPerLiter { get; set; }

        double? MinimumColorantAmountPerLiter { get; set; }

        string BasepaintName { get; set; }
    }
}
