/*
 * Nullable cost, tax and margin for one colorant id.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class ColorantsPrice
	{
		public int ColorantId { get; set; }
		public double? Cost { get; set; }
		public double? Tax { get; set; }
		public double? Margin { get; set; }
	}
}
