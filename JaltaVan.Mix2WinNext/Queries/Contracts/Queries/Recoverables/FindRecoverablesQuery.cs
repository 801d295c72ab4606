namespace JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Recoverables
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.User;

    using CSharpFunctionalExtensions;

    /// <summary>
    /// Query to find <see cref="Recoverable"/>s.
    /// </summary>
    public class FindRecoverablesQuery : IQuery<IReadOnlyCollection<Recoverable>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindRecoverablesQuery"/> class.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="product">The product.</param>
        /// <param name="cansize">The cansize.</param>
        /// <param name="productBasePaint">The product base paint.</param>
        /// <param name="colorants">The colorants.</param>
        /// <param name="minDoseAmount">The minimum dose amount.</param>
        /// <param name="shotRoundingFraction">The shot rounding fraction.</param>
        public FindRecoverablesQuery(
            Brand brand,
            Maybe<Product> product,
            Maybe<Cansize> cansize,
            Maybe<ProductBasepaint> productBasePaint,
            IEnumerable<DispenseColorant> colorants,
            double minDoseAmount,
            double shotRoundingFraction)
        {
            // Brand and colorants are checked before any assignment. Product, cansize and base
            // paint are optional through Maybe and are not checked.
            brand.ThrowArgumentNullIfNull(nameof(brand));
            colorants.ThrowArgumentNullIfNull(nameof(colorants));
            Brand = brand;
            Product = product;
            Cansize = cansize;
            ProductBasePaint = productBasePaint;
            // The sequence is stored as given without copying, so a deferred sequence runs again
            // each time it is enumerated.
            Colorants = colorants;
            MinDoseAmount = minDoseAmount;
            ShotRoundingFraction = shotRoundingFraction;
        }

        /// <summary>
        /// Gets the brand.
        /// </summary>
        public Brand Brand { get; }

        /// <summary>
        /// Gets the optional product filter.
        /// </summary>
        public Maybe<Product> Product { get; }

        /// <summary>
        /// Optional; None leaves the cansize unspecified.
        /// </summary>
        public Maybe<Cansize> Cansize { get; }

        public Maybe<ProductBasepaint> ProductBasePaint { get; }

        public IEnumerable<DispenseColorant> Colorants { get; }

        /// <summary>
        /// Neither amount is range-checked here; zero or negative values pass through unchanged.
        /// </summary>
        public double MinDoseAmount { get; }

        public double ShotRoundingFraction { get; }
    }
}
