/*
 * Carries a brand, optional colour and collection ids and tinting systems to look up the paint
 * media of a brand's products, returning a List of PaintMedium.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;

    /// <summary>
    /// Query to find the paint media of the products of a brand.
    /// </summary>
    public class FindProductSpecificationQuery : IQuery<List<PaintMedium>>
    {
        public FindProductSpecificationQuery(ExtendedBrand brand, int? colorId, int? colorCollectionId, IEnumerable<CfgTintingSystem> tintingSystems)
        {
            this.Brand = brand;
            this.ColorId = colorId;
            this.ColorCollectionId = colorCollectionId;
            // Unlike the paint usage query it takes no paint medium, since paint media are the
            // result here.
            this.TintingSystems = tintingSystems;
        }

        public ExtendedBrand Brand { get; }

        public int? ColorId { get; }

        public int? ColorCollectionId { get; }

        public IEnumerable<CfgTintingSystem> TintingSystems { get; }
    }
}
