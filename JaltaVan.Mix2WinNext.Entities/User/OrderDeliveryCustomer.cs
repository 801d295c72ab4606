/*
 * Joins an order, a delivery and a customer by their ids, each paired with a virtual entity
 * reference. Orders holds a single Order.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class OrderDeliveryCustomer
	{
		public int OrderId { get; set; }
		public int DeliveryId { get; set; }
		public int CustomerId { get; set; }
		public virtual Customer Customer { get; set; }
		public virtual Delivery Delivery { get; set; }
		public virtual Order Orders { get; set; }
	}
}
