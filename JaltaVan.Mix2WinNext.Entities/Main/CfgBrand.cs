/*
 * One brand row: id, names, flags, nullable display order; ExtendedBrand treats a BrandId of zero
 * or less as the own colors brand.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgBrand
	{
		public int BrandId { get; set; }
		public string BrandName { get; set; }
		public string DatabaseName { get; set; }
		public bool DefaultBrand { get; set; }
		public bool ColorIndication { get; set; }
		public bool BrandValid { get; set; }
		public short UserLevel { get; set; }
		public bool? CreateColorDisabled { get; set; }
		public bool V2 { get; set; }
		public int? DisplayOrder { get; set; }
		public string Schema { get; set; }
	}
}
