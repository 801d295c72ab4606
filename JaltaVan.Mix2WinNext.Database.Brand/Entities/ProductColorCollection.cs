/*
 * Links a product to a color collection; a product can list several collections through these
 * rows.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ProductColorCollection
    {
        public int ProductId { get; set; }
        public int ColorCollectionId { get; set; }

        public virtual Product Product { get; set; }
        public virtual ColorCollection ColorCollection { get; set; }
    }
}
