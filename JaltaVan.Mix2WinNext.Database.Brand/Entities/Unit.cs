/*
 * Describes a measurement unit, flagged as volume or not, with a display order and a conversion
 * factor, and holds the brands, can sizes and tinting systems that use it.
 */
using System.Collections.Generic;
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public class Unit
	{
		public int UnitId { get; set; }
		public string Name { get; set; }
		public string ShortName { get; set; }
		public int DisplayOrder { get; set; }
		public bool IsVolume { get; set; }
		public double ConversionFactor { get; set; }
		public virtual ICollection<Brand> Brands { get; set; }
		public virtual ICollection<Cansize> Cansizes { get; set; }
		public virtual ICollection<TintingSystem> TintingSystems { get; set; }
	}
}
