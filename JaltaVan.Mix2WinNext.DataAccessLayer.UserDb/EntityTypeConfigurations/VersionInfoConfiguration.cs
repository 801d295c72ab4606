/*
 * Maps version records to a table named VersionInfo. Version is required and holds up to 50
 * characters, Change up to 255 and Signature up to 50; Change and Signature may be left empty.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class VersionInfoConfiguration : EntityTypeConfiguration<VersionInfo>
    {
        public VersionInfoConfiguration()
        {
            ToTable("VersionInfo");
            Property(vi => vi.Version).IsRequired().HasMaxLength(50);
            Property(vi => vi.Change).HasMaxLength(255);
            Property(vi => vi.Signature).HasMaxLength(50);
        }
    }
}
