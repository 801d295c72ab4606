/*
 * Pairs a brand with a language id; only the brand side has a navigation property.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class BrandLanguage
    {
        public int BrandId { get; set; }
        public int LanguageId { get; set; }

        public virtual Brand Brand { get; set; }
    }
}
