/*
 * Sets column length limits for customer text fields and links each customer to its order-delivery
 * rows and its color collection color rows, with cascade delete turned off on both links.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// The customer configuration.
    /// </summary>
    public class CustomerConfiguration : EntityTypeConfiguration<Customer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerConfiguration" /> class.
        /// </summary>
        public CustomerConfiguration()
        {
            // Name may hold up to 255 characters, while the address, contact and email fields
            // below are capped at 50 and the comment at 300.
            this.Property(c => c.Name).HasMaxLength(255);
            this.Property(c => c.StreetAddress).HasMaxLength(50);
            this.Property(c => c.OfficialName).HasMaxLength(50);
            this.Property(c => c.City).HasMaxLength(50);
            this.Property(c => c.ZipCode).HasMaxLength(50);
            this.Property(c => c.Phone).HasMaxLength(50);
            this.Property(c => c.Fax).HasMaxLength(50);
            this.Property(c => c.Email).HasMaxLength(50);
            this.Property(c => c.Contact).HasMaxLength(50);
            this.Property(c => c.Comment).HasMaxLength(300);
            // With cascade delete off, a customer that still has order-delivery or color rows
            // cannot be deleted until those rows are removed.
            this.HasMany(e => e.OrderDeliveryCustomers).WithRequired(e => e.Customer).WillCascadeOnDelete(false);
            this.HasMany(e => e.CustomerColorCollectionColors).WithRequired(e => e.Customer).WillCascadeOnDelete(false);
        }
    }
}
