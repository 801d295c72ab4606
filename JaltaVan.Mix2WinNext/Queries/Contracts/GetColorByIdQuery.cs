/*
 * Carries what is needed to look up one colour of a brand as a FoundColor; the ids are fixed at
 * construction, while the product, the name and the online options are set afterwards by the
 * caller.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to get a colour by its ids.
    /// </summary>
    public class GetColorByIdQuery : IQuery<FoundColor>
    {
        public GetColorByIdQuery(ExtendedBrand brand, int colorCollectionColorId, int colorCollectionId, int colorId)
        {
            this.Brand = brand;
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorCollectionId = colorCollectionId;
            this.ColorId = colorId;
        }

        /// <summary>
        /// Takes colorId before colorCollectionId, the reverse of the other constructor's order,
        /// and passes 0 as the colour collection colour id.
        /// </summary>
        public GetColorByIdQuery(ExtendedBrand brand, Product product, int colorId, int colorCollectionId)
            : this(brand, 0, colorCollectionId, colorId)
        {
            this.Product = product;
        }

        public ExtendedBrand Brand { get; }

        public int ColorCollectionColorId { get; }

        public int ColorCollectionId { get; }

        public int ColorId { get; }

        /// <summary>
        /// Null unless the product constructor was used or a caller sets it.
        /// </summary>
        public Product Product { get; set; }

        public string ColorName { get; set; }

        public bool IncludeColorReflectance { get; set; }

        public bool Online { get; set; }

        public bool OnlineFallback { get; set; }
    }
}
