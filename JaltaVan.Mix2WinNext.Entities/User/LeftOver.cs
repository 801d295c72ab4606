/*
 * A double amount with a delivery id and its own id.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class LeftOver
	{
		public int DeliveryId { get; set; }
		public int LeftOverId { get; set; }
		public double Amount { get; set; }
	}
}
