/*
 * Carries a search text, a brand, a product and a measured spectro sample for finding nearby
 * colours, with a result cap that can be changed after construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;

    /// <summary>
    /// Query to find the colours of a brand near a measured colour sample.
    /// </summary>
    public class FindColorsByColorSampleQuery : IQuery<IList<FlattenedColorCollectionColor>>
    {
        public FindColorsByColorSampleQuery(string search, ExtendedBrand brand, Product product, ISpectroMeasuredColor sample, bool findColorsByLabValues)
        {
            this.Search = search;
            this.Brand = brand;
            this.Product = product;
            this.Sample = sample;
            // Stored inverted: passing true for findColorsByLabValues sets RecipeShouldExist to
            // false, and passing false sets it to true.
            this.RecipeShouldExist = !findColorsByLabValues;
        }

        public string Search { get; }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }

        public ISpectroMeasuredColor Sample { get; }

        /// <summary>
        /// Defaults to int.MaxValue until a caller sets a lower cap.
        /// </summary>
        public int RecordLimit { get; set; } = int.MaxValue;

        public bool RecipeShouldExist { get; }
    }
}
