namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get the remarks of a brand.
    /// </summary>
    public class GetBrandRemarksQuery : IQuery<IList<Remark>>
    {
        /// <summary>
        /// Brand-wide remarks need only the brand; the product and colour remark queries take more.
        /// </summary>
        public GetBrandRemarksQuery(ExtendedBrand brand)
        {
            this.Brand = brand;
        }

        public ExtendedBrand Brand { get; }
    }
}
