/*
 * Maps CfgMenu to the CfgMenu table with an application-assigned MenuId key and a required
 * non-Unicode Name of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgMenuConfiguration : EntityTypeConfiguration<CfgMenu>
    {
        public CfgMenuConfiguration()
        {
            ToTable("CfgMenu");
            HasKey(mc => mc.MenuId);
            Property(mc => mc.MenuId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(e => e.Name).IsUnicode(false).IsRequired().HasMaxLength(50);
        }
    }
}
