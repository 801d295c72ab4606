using System;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    /// Encapsulates the Basepaint and the preference (order)
    /// </summary>
    public class AcropolisBasepaintPreference : IComparable
    {
        /// <summary>
        /// Gets or sets the basepaint id.
        /// </summary>
        /// <value>
        /// The basepaint id.
        /// </value>
        public int BasepaintId { get; set; }

        /// <summary>
        /// Gets or sets the preference.
        /// </summary>
        /// <value>
        /// The preference.
        /// </value>
        public int Preference { get; set; }


        /// <summary>
        /// Name is not part of ToString or CompareTo, so entries differing only by Name compare
        /// equal.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Produces "BasepaintId:Preference", for example "3:1".
            return $"{BasepaintId}:{Preference}";
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// The return value has these meanings: Less than zero - This instance precedes <paramref name="other" /> in the sort order.
        /// Zero - This instance occurs in the same position in the sort order as <paramref name="other" />. Greater than zero - This
        /// instance follows <paramref name="other" /> in the sort order.
        /// </returns>
        public int CompareTo(object other)
        {
            // Starting at 1 makes null or an object of any other type sort after this instance.
            int result = 1;
            if (other is AcropolisBasepaintPreference)
            {
                var tmp = other as AcropolisBasepaintPreference;
                // BasepaintId decides first and Preference only breaks ties: 3:2 precedes 5:1, and
                // 3:1 precedes 3:2.
                result = this.BasepaintId.CompareTo(tmp.BasepaintId);
                if (result == 0)
                {
                    result = this.Preference.CompareTo(tmp.Preference);
                }
            }

            return result;
        }
    }
}
