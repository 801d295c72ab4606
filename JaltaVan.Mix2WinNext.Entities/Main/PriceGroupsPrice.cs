/*
 * A nullable price per price group, with no brand id.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class PriceGroupsPrice
	{
		public int PriceGroup { get; set; }
		public double? Price { get; set; }
	}
}
