/*
 * Maps CfgSpectro to the CfgSpectro table with an application-assigned SpectroId key and an
 * optional non-Unicode SpectroName of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgSpectroConfiguration : EntityTypeConfiguration<CfgSpectro>
    {
        public CfgSpectroConfiguration()
        {
            ToTable("CfgSpectro");
            HasKey(sc => sc.SpectroId);
            Property(sc => sc.SpectroId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(e => e.SpectroName).IsUnicode(false).HasMaxLength(50);
            // Every spectro option row needs a spectro. With cascade delete off, a spectro that
            // still has options cannot be deleted until those options are removed.
            HasMany(e => e.CfgSpectroOptions).WithRequired(e => e.CfgSpectro).WillCascadeOnDelete(false);
        }
    }
}
