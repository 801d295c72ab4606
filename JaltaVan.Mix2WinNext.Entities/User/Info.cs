/*
 * Holds a single text property, MarketName, and nothing else.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Info
	{
		public string MarketName { get; set; }
	}
}
