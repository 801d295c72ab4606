/*
 * Pairs a brand id with a non-nullable integer display order.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgBrandOrder
	{
		public int BrandId { get; set; }
		public int DisplayOrder { get; set; }
	}
}
