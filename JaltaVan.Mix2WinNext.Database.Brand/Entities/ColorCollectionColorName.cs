/*
 * Stores one name of a collection color in one language; ColorCollectionColor.GetName selects an
 * entry by its DisplayOrder and ColorNameTypeId together, and SearchName holds a second string
 * alongside Name.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorCollectionColorName
    {
        public int ColorNameId { get; set; }
        public int OriginId { get; set; }
        public int ColorCollectionColorId { get; set; }
        public int LanguageId { get; set; }
        public int DisplayOrder { get; set; }
        public int ColorNameTypeId { get; set; }
        public string Name { get; set; }
        public string SearchName { get; set; }
        public virtual ColorCollectionColor ColorCollectionColor { get; set; }
        public virtual ColorNameType ColorNameType { get; set; }
    }
}
