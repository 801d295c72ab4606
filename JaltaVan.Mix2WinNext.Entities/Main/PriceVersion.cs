/*
 * A price version id with its version kept as text.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class PriceVersion
	{
		public int PriceVersionId { get; set; }
		public string Version { get; set; }
	}
}
