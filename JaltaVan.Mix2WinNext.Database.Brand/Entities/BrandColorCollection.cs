/*
 * Links a brand to a color collection under brand-specific names, with an optional display order,
 * an optional in-shop calculation type kept separate from the brand's own, and a preferred flag.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class BrandColorCollection
    {
        public int BrandId { get; set; }
        public int ColorCollectionId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? DisplayOrder { get; set; }
        public int? InShopCalctypeId { get; set; }

        public virtual Brand Brand { get; set; }
        public virtual ColorCollection ColorCollection { get; set; }
        public virtual InShopCalctype InShopCalctype { get; set; }
        public bool IsPreferred { get; set; }
    }
}
