namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// The delivery signature configuration.
    /// </summary>
    public class DeliverySignatureConfiguration : EntityTypeConfiguration<DeliverySignature>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliverySignatureConfiguration" /> class.
        /// </summary>
        public DeliverySignatureConfiguration()
        {
            // The table name is singular, so it is set explicitly.
            this.ToTable("DeliverySignature");
            this.HasKey(ds => ds.DeliveryId);
            // User is not mapped, so it is neither saved nor loaded with the signature.
            this.Ignore(ds => ds.User);
        }
    }
}
