/*
 * Maps CfgColorant with an application-assigned ColorantId, a name of at most 10 characters, and a
 * fixed-width Rgb column of length 6.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgColorantConfiguration : EntityTypeConfiguration<CfgColorant>
    {
        public CfgColorantConfiguration()
        {
            HasKey(c => c.ColorantId);
            Property(c => c.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(c => c.ColorantName).HasMaxLength(10);
            Property(e => e.Rgb).IsFixedLength().HasMaxLength(6);
            // Every canister-colorant row requires a colorant. Cascade delete is off, so deleting
            // a colorant that still has such rows fails instead of removing them.
            HasMany(e => e.CfgCanisterColorants).WithRequired(e => e.CfgColorant).WillCascadeOnDelete(false);
        }
    }
}
