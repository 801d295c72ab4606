/*
 * Maps CfgBrandOrder to the CfgBrandOrder table with BrandId as its only key. The database does
 * not generate BrandId, so every insert must supply it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgBrandOrderConfiguration : EntityTypeConfiguration<CfgBrandOrder>
    {
        public CfgBrandOrderConfiguration()
        {
            this.ToTable("CfgBrandOrder");
            this.HasKey(bo => bo.BrandId);
            this.Property(bo => bo.BrandId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
