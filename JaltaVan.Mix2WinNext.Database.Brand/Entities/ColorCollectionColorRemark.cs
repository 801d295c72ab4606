/*
 * Attaches a remark to a collection color by their ids, with an integer DisplayOrder.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class ColorCollectionColorRemark
    {
        public int ColorCollectionColorId { get; set; }
        public int RemarkId { get; set; }
        public int DisplayOrder { get; set; }
        public virtual Remark Remark { get; set; }
    }
}
