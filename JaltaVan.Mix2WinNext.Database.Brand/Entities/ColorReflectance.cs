/*
 * Joins a color, a tinting system and a reflectance, so that a color's reflectance record is tied
 * to a specific tinting system.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ColorReflectance
    {
        public int ColorId { get; set; }
        public int TintingSystemId { get; set; }
        public int ReflectanceId { get; set; }

        public virtual Color Color { get; set; }
        public virtual Reflectance Reflectance { get; set; }
        public virtual TintingSystem TintingSystem { get; set; }
    }
}
