/*
 * Pairs a TSCombiId with its TSCombiName text; nothing else is stored.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class TintingSystemCombi
	{
		public int TSCombiId { get; set; }
		public string TSCombiName { get; set; }
	}
}
