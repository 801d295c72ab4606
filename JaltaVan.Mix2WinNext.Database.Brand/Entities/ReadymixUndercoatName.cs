/*
 * Localized name and short name of a readymix undercoat for one LanguageId, linked by id with no
 * navigation property.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ReadymixUndercoatName
    {
        public int ReadymixUndercoatId { get; set; }
        public int LanguageId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
    }
}
