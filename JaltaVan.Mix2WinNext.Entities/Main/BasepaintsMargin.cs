/*
 * Two margins and a delta for one combination of brand, product, base paint and can size ids.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class BasepaintsMargin
	{
		public int BrandId { get; set; }
		public int ProductId { get; set; }
		public int BasepaintId { get; set; }
		public int CansizeId { get; set; }
		public double Margin1 { get; set; }
		public double Margin2 { get; set; }
		public double Delta { get; set; }
	}
}
