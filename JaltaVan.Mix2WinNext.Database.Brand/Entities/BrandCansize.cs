/*
 * Links a brand to a can size through BrandId and CansizeId, with brand-specific names and an
 * optional display order.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class BrandCansize
    {
        public int BrandId { get; set; }
        public int CansizeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? DisplayOrder { get; set; }
        public virtual Brand Brand { get; set; }
        public virtual Cansize Cansize { get; set; }
    }
}
