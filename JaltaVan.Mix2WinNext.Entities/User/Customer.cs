/*
 * A customer record: names, address and contact fields as text, a comment, an Active flag and a
 * nullable GDPR consent time, with collections tying it to order deliveries and color collection
 * colors.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class Customer
	{
		public int CustomerId { get; set; }
		public string Name { get; set; }
		public string OfficialName { get; set; }
		public string StreetAddress { get; set; }
		public string City { get; set; }
		public string ZipCode { get; set; }
		public string Phone { get; set; }
		public string Fax { get; set; }
		public string Email { get; set; }
		public string Contact { get; set; }
		public string Comment { get; set; }
		public bool Active { get; set; }
		public DateTime? GdprConsent { get; set; }
		public virtual ICollection<OrderDeliveryCustomer> OrderDeliveryCustomers { get; set; }
		public virtual ICollection<CustomerColorCollectionColor> CustomerColorCollectionColors { get; set; }
	}
}
