/*
 * Maps the join between an order, a delivery and a customer to the Order_Delivery_Customer table.
 * Its key is made of the three foreign key values, none of them generated by the database. The
 * link from Order is set up in OrderConfiguration; this class sets up the links to Customer and
 * Delivery.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class OrderDeliveryCustomerConfiguration : EntityTypeConfiguration<OrderDeliveryCustomer>
    {
        public OrderDeliveryCustomerConfiguration()
        {
            ToTable("Order_Delivery_Customer");
            HasKey(odc => new {odc.OrderId, odc.DeliveryId, odc.CustomerId});
            // The column orders 0, 1 and 2 match the key order, so the columns appear as OrderId,
            // DeliveryId, CustomerId.
            Property(ocd => ocd.OrderId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(ocd => ocd.DeliveryId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(ocd => ocd.CustomerId)
                .HasColumnOrder(2)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // These foreign keys are also key columns, so each customer and delivery in a row must
            // already exist.
            this.HasRequired(odc => odc.Customer)
                .WithMany(c => c.OrderDeliveryCustomers)
                .HasForeignKey(odc => odc.CustomerId);

            this.HasRequired(odc => odc.Delivery)
                .WithMany(c => c.OrderDeliveryCustomer)
                .HasForeignKey(odc => odc.DeliveryId);

        }
    }
}
