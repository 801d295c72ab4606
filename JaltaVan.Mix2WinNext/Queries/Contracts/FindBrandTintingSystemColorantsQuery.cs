/*
 * Holds the brand, a tinting system id and a list of colorant ids for a query that returns that
 * tinting system's colorants. All three are read-only after construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the colorants of a tinting system of a brand.
    /// </summary>
    public class FindBrandTintingSystemColorantsQuery : IQuery<IList<TintingSystemColorant>>
    {
        public FindBrandTintingSystemColorantsQuery(ExtendedBrand brand, int tintingSystemId, IList<int> colorantIds)
        {
            this.Brand = brand;
            this.TintingSystemId = tintingSystemId;
            // The list is stored by reference, so later changes the caller makes to it show
            // through this query.
            this.ColorantIds = colorantIds;
        }

        public ExtendedBrand Brand { get; }

        public int TintingSystemId { get; }

        public IList<int> ColorantIds { get; }
    }
}
