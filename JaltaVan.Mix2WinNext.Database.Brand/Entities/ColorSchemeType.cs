/*
 * Names a kind of relation that ColorScheme rows refer to.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ColorSchemeType
    {
        public int ColorSchemeTypeId { get; set; }
        public string Name { get; set; }
    }
}
