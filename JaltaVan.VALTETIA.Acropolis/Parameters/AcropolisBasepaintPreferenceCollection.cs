using System.Collections.Generic;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    /// Encapsulates the list of basepaints (Ids) with the preferred one at the beginning - encapsulates the "allowed basepaints" feature.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.List{JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference}" />
    public class AcropolisBasepaintPreferenceCollection : List<AcropolisBasepaintPreference>
    {
        /// <summary>
        /// The constructor is internal, so only this assembly can create the collection.
        /// </summary>
        internal AcropolisBasepaintPreferenceCollection()
        { }

        /// <summary>
        /// Determines whether [contains basepaint name] [the specified basepaint name].
        /// </summary>
        /// <param name="basepaintName">Name of the basepaint.</param>
        /// <returns><c>true</c> if container basepaint with specified name otherwise <c>false</c>.</returns>
        internal bool ContainsBasepaintName(string basepaintName)
        {
            foreach (AcropolisBasepaintPreference basepaint in this)
            {
                // Case-sensitive ordinal match, scanning in list order and stopping at the first
                // hit. Every entry needs a non-null Name, otherwise the scan throws
                // NullReferenceException; a null basepaintName simply matches nothing.
                if (basepaint.Name.Equals(basepaintName))
                    return true;
            }

            return false;
        }
    }
}
