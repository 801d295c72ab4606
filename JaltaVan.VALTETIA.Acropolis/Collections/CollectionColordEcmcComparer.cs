using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Collections
{
    /// <summary>
    /// Implementation of <see cref="IComparer{T}"/> for <see cref="IColorCollectionInfo"/> instances comparing based on <see cref="IColorCollectionInfo.dEcmcD6510"/>.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{JaltaVan.VALTETIA.Interfaces.IColorCollectionInfo}" />
    internal class CollectionColordEcmcComparer : IComparer<IColorCollectionInfo>
    {
        /// <summary>
        /// Compares the contents of two specified <see cref="IColorCollectionInfo"/> instances.
        /// </summary>
        /// <param name="color1">The first color.</param>
        /// <param name="color2">The second color.</param>
        /// <returns>Returns a value which indicates whether the first color collection is less than, equal to, or greater than the second color collection.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// color1
        /// or
        /// color2
        /// </exception>
        public int Compare(IColorCollectionInfo color1, IColorCollectionInfo color2)
        {
            // Nulls are rejected rather than ordered, so a list containing a null entry cannot be
            // sorted with this comparer.
            if (color1 == null)
            {
                throw new ArgumentNullException(nameof(color1));
            }

            if (color2 == null)
            {
                throw new ArgumentNullException(nameof(color2));
            }

            try
            {
                // Ascending by dEcmcD6510: 3 against 1 gives Math.Sign(2) = 1, so color1 sorts
                // after color2. Only the sign is returned, never the size of the difference.
                return Math.Sign(color1.dEcmcD6510 - color2.dEcmcD6510);
            }
            catch (Exception ex)
            {
                // Both dEcmcD6510 values are logged before the exception propagates to the caller.
                Logger.Log(new LogEntry(4, DateTime.Now, "Compare", "CollectionColordEcmc", string.Concat(color1 == null ? "NULL" : color1.dEcmcD6510.ToString(), " <-> ", color2 == null ? "NULL" : color2.dEcmcD6510.ToString()), ex.Message));
                throw ex;
            }
        }
    }
}
