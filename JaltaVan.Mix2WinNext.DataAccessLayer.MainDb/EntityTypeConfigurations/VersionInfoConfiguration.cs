/*
 * Maps VersionInfo to the versionInfo table, with Version required and capped at 50 characters,
 * Change capped at 255 and Signature at 50.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class VersionInfoConfiguration : EntityTypeConfiguration<VersionInfo>
    {
        public VersionInfoConfiguration()
        {
            this.ToTable("versionInfo");
            this.Property(vi => vi.Version)
                .IsRequired()
                .HasMaxLength(50);
            this.Property(vi => vi.Change)
                .HasMaxLength(255);
            this.Property(vi => vi.Signature)
                .HasMaxLength(50);
        }
    }
}
