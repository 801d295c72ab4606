using System;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// The tolerance is absolute, not relative: 1e-11 counts as zero, 1e-9 does not.
        /// </summary>
        private const double Tolerance = 1e-10;

        /// <summary>
        /// Gets whether the value is zero within rounding.
        /// </summary>
        public static bool IsNearZero(this double value)
        {
            return Math.Abs(value) < Tolerance;
        }
    }
}
