/*
 * Localized name, short name and description of a remark; Product.ProductRemark reads Name from
 * the first of these.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class RemarkName
    {
        public int RemarkId { get; set; }
        public int LanguageId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }

        public virtual Remark Remark { get; set; }
    }
}
