namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the price group prices of a brand.
    /// </summary>
    public class FindPriceGroupBrandPricesQuery : IQuery<IList<PriceGroupsBrandPrice>>
    {
        /// <summary>
        /// Takes the brand by id only, not as an ExtendedBrand.
        /// </summary>
        public FindPriceGroupBrandPricesQuery(int brandId)
        {
            this.BrandId = brandId;
        }

        public int BrandId { get; }
    }
}
