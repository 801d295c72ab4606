namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Recoverable entity type configuration.
    /// </summary>
    public class RecoverableConfiguration : EntityTypeConfiguration<Recoverable>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoverableConfiguration"/> class.
        /// </summary>
        public RecoverableConfiguration()
        {
            // Keyed by delivery, so each delivery has at most one recoverable row.
            this.HasKey(r => r.DeliveryId);
            // The database assigns Id on insert, even though it is not the key.
            this.Property(r => r.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
        }
    }
}
