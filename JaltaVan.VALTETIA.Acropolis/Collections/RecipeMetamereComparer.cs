using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Collections
{
    /// <summary>
    /// Implementation of <see cref="IComparer{T}"/> for <see cref="IRecipe"/> instances comparing based on <see cref="IDifferences.MID65_A_10"/>.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{JaltaVan.VALTETIA.Interfaces.IRecipe}" />
    internal class RecipeMetamereComparer : IComparer<IRecipe>
    {
        /// <summary>
        /// Compares the contents of two specified <see cref="IRecipe" /> instances.
        /// </summary>
        /// <param name="recipe1">The Recipe 1.</param>
        /// <param name="recipe2">The Recipe 2.</param>
        /// <returns>Returns a value which indicates whether the first recipe is less than, equal to, or greater than the second recipe.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// recipe1
        /// or
        /// recipe2
        /// </exception>
        public int Compare(IRecipe recipe1, IRecipe recipe2)
        {
            // Nulls are rejected rather than ordered, so a list containing a null recipe cannot be
            // sorted with this comparer.
            if (recipe1 == null)
            {
                throw new ArgumentNullException(nameof(recipe1));
            }

            if (recipe2 == null)
            {
                throw new ArgumentNullException(nameof(recipe2));
            }

            try
            {
                // Ascending by MID65_A_10, so smaller values come first: 1 against 4 gives
                // Math.Sign(-3) = -1, placing recipe1 before recipe2.
                return Math.Sign(recipe1.Differences.MID65_A_10 - recipe2.Differences.MID65_A_10);
            }
            catch (Exception ex)
            {
                // Both MID65_A_10 values are logged before the exception propagates.
                Logger.Log(new LogEntry(4, DateTime.Now, "Compare", "RecipeMetamere", string.Concat(recipe1 == null ? "NULL" : recipe1.Differences.MID65_A_10.ToString(), " <-> ", recipe2 == null ? "NULL" : recipe2.Differences.MID65_A_10.ToString()), ex.Message));
                throw ex;
            }
        }
    }
}
