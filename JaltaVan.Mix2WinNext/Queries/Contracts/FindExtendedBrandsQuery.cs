/*
 * Query for brands with their brand database data, offering four constructors that each fill a
 * different subset of criteria and leave the rest at null or false.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the brands with their brand database data.
    /// </summary>
    public class FindExtendedBrandsQuery : IQuery<IList<ExtendedBrand>>
    {
        public FindExtendedBrandsQuery(bool onlyValidBrands)
        {
            this.OnlyValidBrands = onlyValidBrands;
        }

        /// <summary>
        /// Sets no valid-only flag, so OnlyValidBrands stays false with this constructor.
        /// </summary>
        public FindExtendedBrandsQuery(string databaseName, int? brandId = null)
        {
            this.DatabaseName = databaseName;
            this.BrandId = brandId;
        }

        /// <summary>
        /// Chains to the bool constructor first, then sets the ids; (12, 5, true) gives MainBrandId
        /// 12, BrandId 5, OnlyValidBrands true and DatabaseName null.
        /// </summary>
        public FindExtendedBrandsQuery(int mainBrandId, int brandId, bool onlyValidBrands)
            : this(onlyValidBrands)
        {
            this.MainBrandId = mainBrandId;
            this.BrandId = brandId;
        }

        public FindExtendedBrandsQuery(int brandId, bool excludeOwnColors, bool onlyValidBrands)
            : this(onlyValidBrands)
        {
            this.BrandId = brandId;
            this.ExcludeOwnColors = excludeOwnColors;
        }

        public string DatabaseName { get; }

        public int? MainBrandId { get; }

        public int? BrandId { get; }

        public bool ExcludeOwnColors { get; }

        public bool OnlyValidBrands { get; }
    }
}
