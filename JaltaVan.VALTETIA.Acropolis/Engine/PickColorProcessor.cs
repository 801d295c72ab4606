/*
 * Validates the input, logs the number of colors, and passes the list to CollectionColorsSelector
 * with the dEcmc limit given at construction. The abort flag is reset at the start and checked
 * once before selection, so only an abort that arrives between those two points makes
 * GetBestColors return null.
 */
using System.Collections.Generic;

namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    using System;

    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Acropolis.Exceptions;
    using JaltaVan.VALTETIA.Acropolis.Logging;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.VALTETIA.Results;

    internal class PickColorProcessor
    {
        private double _maxdEcmc = 0.0;

        private volatile bool _abortNow = false;

        internal PickColorProcessor(double maxdEcmc)
        {
            _maxdEcmc = maxdEcmc;
        }
        
        /// <summary>
        /// Signals the optimizer to abort current processing.
        /// </summary>
        internal void AbortInProgress()
        {
            _abortNow = true;
        }

        /// <summary>
        /// Throws if maxRecipesToReturn is below 1 or colors is null.
        /// </summary>
        internal List<IColorCollectionInfo> GetBestColors(int maxRecipesToReturn, List<IColorCollectionInfo> colors)
        {
            #region Check valid of input

            if (maxRecipesToReturn <= 0)
            {
                throw new ArgumentOutOfRangeException("maxRecipesToReturn");
            }

            if (colors == null)
            {
                throw new ArgumentNullException("colors");
            }

            #endregion Check valid of input

            // Clears any abort from an earlier call. An abort requested before this line has no
            // effect.
            _abortNow = false;

            CollectionColorsSelector selector = new CollectionColorsSelector(_maxdEcmc);

            Logger.Log(new LogEntry(3, DateTime.Now, "PICKCOLOR", "RUN", "COLORS", "Count: " + colors.Count.ToString()));

            if (_abortNow)
            {
                return null;
            }

            return selector.GetBestColors(maxRecipesToReturn, colors);
        }
    }
}
