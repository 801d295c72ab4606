using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Collections;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    /// <summary>
    /// Picks collection colors close enough to the sample, judged on the D65/10 dEcmc only.
    /// </summary>
    class CollectionColorsSelector
    {
        double _maxdEcmc;

        internal CollectionColorsSelector(double maxdEcmc)
        {
            _maxdEcmc = maxdEcmc;
        }

        /// <summary>
        /// Returns the collection colors within the dEcmc criterium, sorted on increasing dEcmc. 
        /// </summary>
        /// <param name="maxColorsToReturn">Maximum number of colors returned.</param>
        /// <param name="colors">The candidate collection colors; sorted in place on dEcmc.</param>
        /// <returns>the best colors, or null if no colors were given</returns>
        internal List<IColorCollectionInfo> GetBestColors(int maxColorsToReturn, List<IColorCollectionInfo> colors)
        {
            if (colors != null)
            {
                // The sort reorders the caller's list, and the break below relies on this
                // ascending dEcmc order.
                colors.Sort(new CollectionColordEcmcComparer());

                // A negative maxColorsToReturn makes this constructor throw
                // ArgumentOutOfRangeException.
                List<IColorCollectionInfo> bestColors = new List<IColorCollectionInfo>(maxColorsToReturn);

                // At most min(maxColorsToReturn, colors.Count) colors are looked at; 5 asked from
                // 3 candidates gives at most 3.
                for(int colorIx = 0, maxColors = Math.Min(maxColorsToReturn, colors.Count);
                    colorIx < maxColors;
                    colorIx++)
                {
                    IColorCollectionInfo color = colors[colorIx];

                    if (color.dEcmcD6510 <= _maxdEcmc)
                    {
                        bestColors.Add(color);
                    }

                    else
                    {
                        break; // sorted, return collection already!
                    }
                }

                return bestColors;
            }

            // Only a null list gives null. An empty list, or one with no color within _maxdEcmc,
            // gives an empty list.
            return null;
        }

    }
}
