namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Query to get the Mix2Win brands of the brand databases.
    /// </summary>
    public class GetMix2WinBrandsQuery : IQuery<IList<Mix2WinBrand>>
    {
        /// <summary>
        /// brandValid defaults to null, so it has three states: true, false or unset.
        /// </summary>
        public GetMix2WinBrandsQuery(bool? brandValid = null)
        {
            this.BrandValid = brandValid;
        }

        public bool? BrandValid { get; }
    }
}
