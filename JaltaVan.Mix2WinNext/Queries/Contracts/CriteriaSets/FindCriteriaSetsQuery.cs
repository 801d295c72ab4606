/*
 * Carries the inputs for loading CriteriaSet results: the brand goes to the BrandQuery base, while
 * the tinting system id and an optional base paint id are kept here.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts.CriteriaSets
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to handle loading criteria sets
    /// </summary>
    public class FindCriteriaSetsQuery : BrandQuery<CriteriaSet>
    {
        public FindCriteriaSetsQuery(ExtendedBrand extendedBrand, int tintingSystemId, int? productBasePaintId)
            : base(extendedBrand)
        {
            this.ProductBasePaintId = productBasePaintId;
            this.TintingSystemId = tintingSystemId;
        }

        /// <summary>
        /// Null when no base paint id was supplied; it is stored as passed.
        /// </summary>
        public int? ProductBasePaintId { get; }

        public int TintingSystemId { get; }
    }
}
