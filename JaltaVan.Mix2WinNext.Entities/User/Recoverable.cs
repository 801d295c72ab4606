/*
 * An integer amount for a delivery, with its own id.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Recoverable
	{
		public int DeliveryId { get; set; }
		public int Id { get; set; }
		public int Amount { get; set; }
		public virtual Delivery Delivery { get; set; }
	}
}
