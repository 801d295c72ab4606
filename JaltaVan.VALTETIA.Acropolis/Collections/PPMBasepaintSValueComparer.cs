using System;
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
using JaltaVan.VALTETIA.Acropolis.Logging;

namespace JaltaVan.VALTETIA.Acropolis.Collections
{
    /// <summary>
    /// Implementation of <see cref="IComparer{T}"/> for <see cref="PhysicalModel"/> instances comparing based on SValues.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IComparer{JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel}" />
    internal class PPMBasepaintSValueComparer : IComparer<PhysicalModel>
    {
        /// <summary>
        /// Compares the contents of two specified <see cref="PhysicalModel" /> instances.
        /// </summary>
        /// <param name="model1">The PhysicalModel 1.</param>
        /// <param name="model2">The PhysicalModel 2.</param>
        /// <returns>Returns a value which indicates whether the first model is less than, equal to, or greater than the second model.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// model1
        /// or
        /// model2
        /// </exception>
        public int Compare(PhysicalModel model1, PhysicalModel model2)
        {
            // Nulls are rejected rather than ordered, so no null model can take part in a sort.
            if (model1 == null)
            {
                throw new ArgumentNullException(nameof(model1));
            }

            if (model2 == null)
            {
                throw new ArgumentNullException(nameof(model2));
            }

            try
            {
                // Each model's base paint is looked up by its own BasePaintID; an ID missing from
                // BaseColorants throws, and that is logged and rethrown.
                PhysicalColorant basepaint1 = model1.BaseColorants[model1.BasePaintID];
                PhysicalColorant basepaint2 = model2.BaseColorants[model2.BasePaintID];

                // Only SValues[7] decides the order, so every base paint needs at least eight
                // values.
                double sValue = basepaint1.SValues[7];
                // The operands are reversed, giving descending order: 0.4 against 0.9 gives
                // Math.Sign(0.5) = 1, so model1 sorts after model2. A NaN value makes Math.Sign
                // throw ArithmeticException.
                return Math.Sign(basepaint2.SValues[7] - sValue);
            }
            catch (Exception ex)
            {
                Logger.Log(new LogEntry(4, DateTime.Now, "Compare", "BasepaintSValue", string.Concat(model1 == null ? "NULL" : model1.BasePaintID.ToString(), " <-> ", model1 == null ? "NULL" : model2.BasePaintID.ToString()), ex.Message));
                throw ex;
            }
        }
    }
}
