namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Delivery reflectance configuration.
    /// </summary>
    public class DeliveryReflectanceConfiguration : EntityTypeConfiguration<DeliveryReflectance>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryReflectanceConfiguration"/> class.
        /// </summary>
        public DeliveryReflectanceConfiguration()
        {
            // Keyed by delivery, so each delivery has at most one reflectance row.
            this.HasKey(dr => dr.DeliveryId);
        }
    }
}
