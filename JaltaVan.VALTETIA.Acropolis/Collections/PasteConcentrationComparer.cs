using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Collections
{
    /// <summary>
    /// Implementation of <see cref="IComparer{T}" /> for <see cref="IPasteInfo"/> instances using <see cref="IPasteInfo.Amount_Shots"/>.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{JaltaVan.VALTETIA.Interfaces.IPasteInfo}" />
    internal class PasteConcentrationComparer : IComparer<IPasteInfo>
    {
        /// <summary>
        /// Compares the contents of two specified <see cref="IPasteInfo" /> instances.
        /// info.
        /// </summary>
        /// <param name="paste1">The paste1.</param>
        /// <param name="paste2">The paste2.</param>
        /// <returns>Returns a value which indicates whether the first paste is less than, equal to, or greater than the second paste.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// paste1
        /// or
        /// paste2.
        /// </exception>
        public int Compare(IPasteInfo paste1, IPasteInfo paste2)
        {
            // Nulls are rejected rather than ordered, so a list containing a null paste cannot be
            // sorted with this comparer.
            if (paste1 == null)
            {
                throw new ArgumentNullException(nameof(paste1));
            }

            if (paste2 == null)
            {
                throw new ArgumentNullException(nameof(paste2));
            }

            try
            {
                double amount = paste1.Amount_Shots;
                // The operands are reversed, so larger Amount_Shots comes first: 2 against 5 gives
                // Math.Sign(3) = 1, placing paste1 after paste2. A NaN amount makes Math.Sign
                // throw ArithmeticException.
                return Math.Sign(paste2.Amount_Shots - amount);
            }
            catch (Exception ex)
            {
                // Both amounts are logged before the exception propagates.
                Logger.Log(new LogEntry(4, DateTime.Now, "Compare", "PasteConcentration", string.Concat(paste1 == null ? "NULL" : paste1.Amount_Shots.ToString(), " <-> ", paste2 == null ? "NULL" : paste2.Amount_Shots.ToString()), ex.Message));
                throw ex;
            }
        }
    }
}
