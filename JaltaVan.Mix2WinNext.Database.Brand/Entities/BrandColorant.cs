/*
 * Links a brand to a colorant through BrandId and ColorantId, carrying the brand's own name, short
 * name, barcode and classification text for it.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class BrandColorant
    {
        public int BrandId { get; set; }
        public int ColorantId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Barcode { get; set; }
        public string Classification { get; set; }

        public virtual Brand Brand { get; set; }
        public virtual Colorant Colorant { get; set; }
    }
}
