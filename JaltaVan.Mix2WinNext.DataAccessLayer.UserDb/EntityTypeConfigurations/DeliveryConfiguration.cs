/*
 * Configures the delivery row: required and length-limited text columns, one-to-many links to
 * delivered colorants and order-delivery-customer rows, and zero-or-one records that use the
 * delivery id as their own key.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Delivery entity type configuration.
    /// </summary>
    public class DeliveryConfiguration : EntityTypeConfiguration<Delivery>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryConfiguration"/> class.
        /// </summary>
        public DeliveryConfiguration()
        {
            // IsRequired makes brand, product, display name, collection and basepaint
            // non-nullable, while color name, numbers and comment may be null.
            this.Property(d => d.BrandName).IsRequired().HasMaxLength(255);
            this.Property(d => d.ProductName).IsRequired().HasMaxLength(255);
            this.Property(d => d.ProductDisplayName).IsRequired().HasMaxLength(255);
            this.Property(d => d.ColorName).HasMaxLength(255);
            this.Property(d => d.ColorNumber1).HasMaxLength(255);
            this.Property(d => d.ColorNumber2).HasMaxLength(255);
            this.Property(d => d.ColorCollectionName).IsRequired().HasMaxLength(255);
            this.Property(d => d.BasepaintName).IsRequired().HasMaxLength(255);
            this.Property(d => d.Comment).HasMaxLength(255);
            this.Property(d => d.RecoveredAndCorrected).IsRequired();
            // Rgb is limited to six characters.
            this.Property(d => d.Rgb).HasMaxLength(6);

            this.HasMany(e => e.DeliveredColorants)
                .WithRequired(e => e.Delivery)
                .WillCascadeOnDelete(false);
            // A delivery has at most one signature, and the signature row cannot exist without its
            // delivery.
            this.HasOptional(e => e.DeliverySignature)
                .WithRequired(e => e.Delivery);

            // With cascade delete off, deleting a delivery that still has order-delivery-customer
            // or delivered colorant rows fails until those rows are removed.
            this.HasMany(e => e.OrderDeliveryCustomer)
                .WithRequired(e => e.Delivery)
                .WillCascadeOnDelete(false);

            this.HasMany(d => d.DeliveredColorants)
                .WithRequired(dc => dc.Delivery)
                .WillCascadeOnDelete(false);

            this.HasOptional(d => d.Recoverable)
                .WithRequired(r => r.Delivery);

            // WithRequired() with no argument leaves LeftOver and DeliveryReflectance without a
            // navigation back to the delivery; they reach it only through their DeliveryId key.
            this.HasOptional(d => d.LeftOver)
                .WithRequired();

            this.HasOptional(d => d.DeliveryReflectance)
                .WithRequired();
        }
    }
}
