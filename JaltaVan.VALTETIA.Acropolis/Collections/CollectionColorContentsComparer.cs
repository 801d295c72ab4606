using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Collections
{
    /// <summary>
    /// Implementation of <see cref="IComparer{T}"/> for <see cref="IColorCollectionInfo" /> comparisons.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{JaltaVan.VALTETIA.Interfaces.IColorCollectionInfo}" />
    internal class CollectionColorContentsComparer : IComparer<IColorCollectionInfo>
    {
        /// <summary>
        /// Compares the contents of two specified <see cref="IColorCollectionInfo" /> instance.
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
            // Nulls are rejected rather than ordered, so a list holding a null entry cannot be
            // sorted with this comparer; List<T>.Sort reports it wrapped in
            // InvalidOperationException.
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
                // Order follows the culture-sensitive comparison of each collection's ToString
                // text, so it can vary with the current culture.
                return color1.ToString().CompareTo(color2.ToString());
            }
            catch (Exception ex)
            {
                // Both operands' text is logged before the exception propagates.
                Logger.Log(new LogEntry(4, DateTime.Now, "Compare", "CollectionColorContent", string.Concat(color1 == null ? "NULL" : color1.ToString(), " <-> ", color2 == null ? "NULL" : color2.ToString()), ex.Message));
                throw ex;
            }
        }
    }
}
