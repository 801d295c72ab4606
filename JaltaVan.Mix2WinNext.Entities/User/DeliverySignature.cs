/*
 * Links a delivery to a Main.User, by ids and navigation properties.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class DeliverySignature
	{
		public int DeliveryId { get; set; }
		public int UserId { get; set; }
		public virtual Delivery Delivery { get; set; }
		public Main.User User { get; set; }
	}
}
