/*
 * Price figures for one brand, product, base paint and can size; each figure is nullable, so a
 * missing value stays distinct from zero.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class BasepaintsPrice
	{
		public int BrandId { get; set; }
		public int ProductId { get; set; }
		public int BasepaintId { get; set; }
		public int CansizeId { get; set; }
		public double? BasepaintCost { get; set; }
		public double? BasepaintTax { get; set; }
		public double? BasepaintMinPrice { get; set; }
		public double? BasepaintMaxDiscount { get; set; }
		public bool IgnoreColorantPricing { get; set; }
	}
}
