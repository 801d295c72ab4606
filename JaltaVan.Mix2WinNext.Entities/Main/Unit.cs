/*
 * A named unit with a conversion factor, a volume flag and a display order.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Unit
	{
		public int UnitId { get; set; }
		public string Name { get; set; }
		public string ShortName { get; set; }
		public double ConversionFactor { get; set; }
		public bool IsVolume { get; set; }
		public int DisplayOrder { get; set; }
	}
}
