/*
 * Describes a colorant combination constraint for a base paint. It has six named colorant slots, a
 * list of names and a count, and flags for whether the combination is allowed and must match
 * exactly.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints
{
    public interface IRecipeFilterConstraintOnColorantCombination : IRecipeConstraint
    {
        bool ApplyConstraint { get; set; }

        string BasepaintName { get; set; }

        int ColorantCount { get; }

        List<string> ColorantNames { get; }

        string ColorantName1 { get; set; }

        string ColorantName2 { get; set; }

        string ColorantName3 { get; set; }

        string ColorantName4 { get; set; }

        string ColorantName5 { get; set; }

        string ColorantName6 { get; set; }

        bool CombinationAllowed { get; set; }

        bool ExactMatch { get; set; }
    }
}
