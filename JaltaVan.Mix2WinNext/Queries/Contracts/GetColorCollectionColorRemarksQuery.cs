/*
 * Holds a brand and a colour collection colour id for a lookup that returns that colour's remarks
 * as a list; both are fixed at construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get the remarks of a colour collection colour.
    /// </summary>
    public class GetColorCollectionColorRemarksQuery : IQuery<IList<Remark>>
    {
        public GetColorCollectionColorRemarksQuery(ExtendedBrand brand, int colorCollectionColorId)
        {
            this.Brand = brand;
            this.ColorCollectionColorId = colorCollectionColorId;
        }

        public ExtendedBrand Brand { get; }

        public int ColorCollectionColorId { get; }
    }
}
