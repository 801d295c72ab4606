namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colorants of a brand.
    /// </summary>
    public class FindBrandColorantsQuery : IQuery<IList<BrandColorant>>
    {
        /// <summary>
        /// This type does not derive from BrandQuery, so it keeps the brand in its own Brand
        /// property.
        /// </summary>
        public FindBrandColorantsQuery(ExtendedBrand brand)
        {
            this.Brand = brand;
        }

        public ExtendedBrand Brand { get; }
    }
}
