/*
 * Records, as a ProductAvailabilityType value, the availability of one color in one product,
 * reached through ColorId and ProductId, and mapped to the ColorProductAvailability table.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ColorProductAvailability")]
    public partial class ColorProductAvailability
    {
        public int ColorId { get; set; }
        public int ProductId { get; set; }
        public ProductAvailabilityType Availability { get; set; }

        public virtual Color Color { get; set; }
        public virtual Product Product { get; set; }
    }
}
