/*
 * A nullable price for one brand id and price group.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class PriceGroupsBrandPrice
	{
		public int BrandId { get; set; }
		public int PriceGroup { get; set; }
		public double? Price { get; set; }
	}
}
