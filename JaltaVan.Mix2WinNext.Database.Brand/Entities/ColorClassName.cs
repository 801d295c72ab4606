/*
 * Gives a color class a name and short name in one language, keyed by ColorClassId and LanguageId.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorClassName
    {
        public int ColorClassId { get; set; }
        public int LanguageId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public virtual ColorClass ColorClass { get; set; }
    }
}
