/*
 * Maps substrates. The substrate ids and reflectance ids come from the application, the name is
 * required, and a spectro type may optionally refer to one substrate.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class SubstrateConfiguration : EntityTypeConfiguration<Substrate>
    {
        public SubstrateConfiguration()
        {
            this.Property(s => s.SubstrateId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(s => s.ReflectanceId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(s => s.Name).IsRequired().HasMaxLength(255);

            // With cascade turned off, the database does not remove spectro types when their
            // substrate is deleted.
            this.HasMany(e => e.SpectroTypes).WithOptional(e => e.Substrate).WillCascadeOnDelete(false);
        }
    }
}
