/*
 * Maps a delivered colorant as one row per delivery and colorant pair; the caller supplies both
 * key values, and some properties are kept out of the table.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Delivered colorant entity type configuration.
    /// </summary>
    public class DeliveredColorantConfiguration : EntityTypeConfiguration<DeliveredColorant>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveredColorantConfiguration"/> class.
        /// </summary>
        public DeliveredColorantConfiguration()
        {
            // DeliveryId is column 0 and ColorantId is column 1 of the composite key, and
            // DatabaseGeneratedOption.None means the database never generates either value.
            this.HasKey(e => new { e.DeliveryId, e.ColorantId });
            this.Property(dc => dc.DeliveryId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(dc => dc.ColorantId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(dc => dc.ColorantName).HasMaxLength(50);
            // Shots, Name and Density get no columns, so they are neither loaded nor saved.
            this.Ignore(dc => dc.Shots);
            this.Ignore(dc => dc.Name);
            this.Ignore(dc => dc.Density);
        }
    }
}
