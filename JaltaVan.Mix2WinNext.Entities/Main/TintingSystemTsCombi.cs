/*
 * Links a TsCombiId to a tinting system id; spelled TsCombiId here, TSCombiId elsewhere.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class TintingSystemTsCombi
	{
		public int TsCombiId { get; set; }
		public int TintingSystemId { get; set; }
	}
}
