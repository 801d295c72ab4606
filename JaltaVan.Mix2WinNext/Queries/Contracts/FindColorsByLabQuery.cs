/*
 * Carries a brand, a colour given as separate L, a and b doubles, and an optional owner type id
 * for a search that returns a List of FoundColor.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the colours of a brand near a Lab value.
    /// </summary>
    public class FindColorsByLabQuery : IQuery<List<FoundColor>>
    {
        public FindColorsByLabQuery(ExtendedBrand extendedBrand, double l, double a, double b, int? ownerTypeId)
        {
            this.ExtendedBrand = extendedBrand;
            this.L = l;
            this.A = a;
            this.B = b;
            this.OwnerTypeId = ownerTypeId;
        }

        public ExtendedBrand ExtendedBrand { get; }

        public double L { get; }

        public double A { get; }

        public double B { get; }

        /// <summary>
        /// Nullable, so the query can be built without an owner type.
        /// </summary>
        public int? OwnerTypeId { get; }
    }
}
