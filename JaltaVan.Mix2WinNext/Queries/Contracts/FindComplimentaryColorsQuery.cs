/*
 * Brand-scoped query built on BrandQuery that names one colour collection colour by id and
 * declares a ColorScheme from the shared Colors models as its result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.General;

    using ColorScheme = JaltaVan.Mix2WinNext.Models.Shared.Colors.ColorScheme;

    /// <summary>
    /// Query to find the colour scheme of a colour.
    /// </summary>
    public class FindComplimentaryColorsQuery : BrandQuery<ColorScheme>
    {
        public FindComplimentaryColorsQuery(ExtendedBrand extendedBrand, int colorCollectionColorId)
            : base(extendedBrand)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
        }

        public int ColorCollectionColorId { get; }
    }
}
