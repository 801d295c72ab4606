/*
 * Sets the rules for the Order table: a required order code and the order's link to its delivery
 * and customer rows.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class OrderConfiguration:EntityTypeConfiguration<Order>
    {
        public OrderConfiguration()
        {
            Property(o => o.OrderCode).IsRequired().HasMaxLength(50);

            // Each delivery and customer row must point to an order, and cascade delete is off, so
            // those rows must be removed before their order.
            HasMany(e => e.OrderDeliveryCustomer)
                .WithRequired(e => e.Orders)
                .WillCascadeOnDelete(false);
        }
    }
}
