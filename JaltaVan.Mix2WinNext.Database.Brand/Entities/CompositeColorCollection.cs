/*
 * Orders one color collection, ComponentId, inside another, ColorCollectionId, by DisplayOrder;
 * both navigation properties point to ColorCollection rows.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class CompositeColorCollection
    {
        public int ColorCollectionId { get; set; }
        public int ComponentId { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ColorCollection ColorCollection { get; set; }
        public virtual ColorCollection ColorCollection1 { get; set; }
    }
}
