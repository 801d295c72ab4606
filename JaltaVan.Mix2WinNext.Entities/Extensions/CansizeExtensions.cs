using System;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.Extensions
{
	public static class CansizeExtensions
	{
        private const double HundredPercent = 100.0d;
        private const double LiterMilliliters = 1000.0d;
        private const double DefaultConversionFactor = 1.0d;

        /// <summary>
        /// Gets a friendly name of the specified <paramref name="cansize"/>.
        /// </summary>
        /// <param name="cansize">Contains details about the can size.</param>
        /// <returns>A string containing the friendly (packagesize) name of the specified <paramref name="cansize"/>.</returns>
        public static string GetBrandCansizeName(this Cansize cansize)
		{
			cansize.ThrowArgumentNullIfNull(nameof(cansize));

			// Uses the first brand can size name if there is one. Otherwise it formats contents
			// and the upper-cased unit short name, for example 2.5 and "l" give "2.5 L" in the
			// current culture. A null Unit throws here.
			return cansize.BrandCansizes?.FirstOrDefault()?.Name ?? string.Format("{0} {1}", cansize.Contents, cansize.Unit.ShortName?.ToUpper());
		}

		/// <summary>
		/// Gets the content of the cansize in milliliters.
		/// </summary>
		/// <param name="cansize">The cansize.</param>
		/// <param name="percentage">The percentage.</param>
		/// <returns>A double value containing the value of the milliliters in the container specified.</returns>
		public static double GetMilliliters(this Cansize cansize, double percentage)
		{
		    cansize.ThrowArgumentNullIfNull(nameof(cansize));

            // A missing unit counts as factor 1.
            var conversionFactor = cansize.Unit?.ConversionFactor ?? DefaultConversionFactor;

            // For example, percentage 50, Contents 2 and factor 1 give 50 / 100 * 1000 * 2 * 1 =
            // 1000.
            return percentage / HundredPercent * LiterMilliliters * cansize.Contents * conversionFactor;
        }

        /// <summary>
        /// Gets the content of the cansize in liters.
        /// </summary>
        /// <param name="cansize">The cansize.</param>
        /// <returns>A double value containing the value of the liters in the container specified.</returns>
        public static double GetLiters(this Cansize cansize)
		{
		    cansize.ThrowArgumentNullIfNull(nameof(cansize));

			// Equals Contents times the factor, for example 2 × 1 = 2.
			return cansize.GetMilliliters(HundredPercent) / LiterMilliliters;
		}
	}
}
