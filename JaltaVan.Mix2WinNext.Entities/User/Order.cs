/*
 * An order with its code and the delivery-customer links belonging to it. The constructor leaves
 * the collection unset, so it is null until assigned.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Order
	{
		public Order()
		{
		}

		public int OrderId { get; set; }
		public string OrderCode { get; set; }
		public virtual ICollection<OrderDeliveryCustomer> OrderDeliveryCustomer { get; set; }
	}
}
