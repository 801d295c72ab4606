namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colorants of a brand.
    /// </summary>
    public class FindBrandColorantsAsyncQuery : BrandQuery<List<BrandColorant>>
    {
        /// <summary>
        /// Carries nothing but the brand. It differs from FindBrandColorantsQuery in its result
        /// type, a List instead of an IList.
        /// </summary>
        public FindBrandColorantsAsyncQuery(ExtendedBrand extendedBrand)
            : base(extendedBrand)
        {
        }
    }
}
