/*
 * Maps CfgBrand with BrandId as a key the application assigns, and two required name columns of at
 * most 50 characters each.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgBrandConfiguration : EntityTypeConfiguration<CfgBrand>
    {
        public CfgBrandConfiguration()
        {
            this.HasKey(b => b.BrandId);
            this.Property(b => b.BrandId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(b => b.BrandName).IsRequired().HasMaxLength(50);
            this.Property(b => b.DatabaseName).IsRequired().HasMaxLength(50);
            // The CreateColorDisabled property is stored in a column named CreateColor.
            this.Property(b => b.CreateColorDisabled).HasColumnName("CreateColor");
            // Schema is stored in a SQL Server xml column.
            this.Property(b => b.Schema).HasColumnType("xml");
        }
    }
}
