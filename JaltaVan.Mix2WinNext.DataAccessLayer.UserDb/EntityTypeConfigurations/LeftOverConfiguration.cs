namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Left over entity type configuration.
    /// </summary>
    public class LeftOverConfiguration : EntityTypeConfiguration<LeftOver>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeftOverConfiguration"/> class.
        /// </summary>
        public LeftOverConfiguration()
        {
            // Keyed by delivery, so each delivery has at most one left over row.
            this.HasKey(r => r.DeliveryId);
            // The database assigns this value on insert, even though it is not the key.
            this.Property(r => r.LeftOverId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
        }
    }
}
