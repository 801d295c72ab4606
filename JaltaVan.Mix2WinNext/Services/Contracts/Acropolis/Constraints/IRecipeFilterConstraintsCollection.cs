/*
 * Groups the four kinds of recipe filter constraints, each in a SortedList keyed by string, so
 * lookups go by key and enumeration runs in key order.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeFilterConstraintsCollection
    {
        SortedList<string, IRecipeFilterConstraintOnColorant> ConstraintsOnColorant { get; }

        SortedList<string, IRecipeFilterConstraintOnBasepaint> ConstraintsOnBasepaint { get; }

        SortedList<string, IRecipeFilterConstraintOnColorantCombination> ConstraintsOnColorantCombination { get; }

        SortedList<string, IRecipeFilterConstraintOnColorantAmounts> ConstraintsOnColorantAmounts { get; }
    }
}
