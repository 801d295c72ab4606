namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the base paints of a product that suit a target colour.
    /// </summary>
    public class FindProductBasepaintsQuery : BrandQuery<List<ProductBasepaint>>
    {
        /// <summary>
        /// Unlike FindBasepaintsForProductQuery, it takes a product id and a target colour. The
        /// colour type is written with its full name.
        /// </summary>
        public FindProductBasepaintsQuery(ExtendedBrand extendedBrand, int productId, JaltaVan.Valviza.ColorSpaces.Color targetColor)
            : base(extendedBrand)
        {
            this.ProductId = productId;
            this.TargetColor = targetColor;
        }

        public int ProductId { get; }

        public JaltaVan.Valviza.ColorSpaces.Color TargetColor { get; }
    }
}
