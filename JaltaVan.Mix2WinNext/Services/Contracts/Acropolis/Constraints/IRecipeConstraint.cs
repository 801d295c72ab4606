/*
 * Base of the recipe filter constraints: read-only apply and inhibited flags, plus settable base
 * paint and colorant unit objects.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeConstraint
    {
        bool ApplyConstraint { get; }

        bool Inhibited { get; }

        ICaRMACanSize BasepaintUnits { get; set; }

        ICaRMAShotSize ColorantUnits { get; set; }
    }
}
