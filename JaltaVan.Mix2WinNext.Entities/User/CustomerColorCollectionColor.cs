/*
 * Links a customer to a colour collection colour for one product and base paint. Each of the four
 * ids is paired with the matching entity reference.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class CustomerColorCollectionColor
	{
		public int CustomerId { get; set; }
		public int ColorCollectionColorId { get; set; }
		public int ProductId { get; set; }
		public int ProductBasepaintId { get; set; }
		public Customer Customer { get; set; }
		public ColorCollectionColor ColorCollectionColor { get; set; }
		public Product Product { get; set; }
		public ProductBasepaint ProductBasepaint { get; set; }
	}
}
