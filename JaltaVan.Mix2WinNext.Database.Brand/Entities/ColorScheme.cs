/*
 * Relates two collection colors under a scheme type: ColorCollectionColorId is the source,
 * RelatedColorCollectionColorId is the related one, and both refer to ColorCollectionColor rows.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ColorScheme
    {
        public int ColorCollectionColorId { get; set; }
        public int ColorSchemeTypeId { get; set; }
        public int RelatedColorCollectionColorId { get; set; }

        public virtual ColorCollectionColor ColorCollectionColor { get; set; }
        public virtual ColorCollectionColor RelatedColorCollectionColor { get; set; }
        public virtual ColorSchemeType ColorSchemeType { get; set; }
    }
}
