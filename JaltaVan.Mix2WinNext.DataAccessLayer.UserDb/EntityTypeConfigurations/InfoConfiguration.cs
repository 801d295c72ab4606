namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// The info configuration.
    /// </summary>
    public class InfoConfiguration : EntityTypeConfiguration<Info>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoConfiguration" /> class.
        /// </summary>
        public InfoConfiguration()
        {
            this.ToTable("Info");
            // The market name is the key, so the table holds at most one row per market.
            this.HasKey(i => i.MarketName);
            this.Property(i => i.MarketName).HasMaxLength(255);
        }
    }
}
