/*
 * A language row whose id the localized name rows, such as RemarkName, carry in LanguageId.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class Language
    {
        public int LanguageId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
    }
}
