/*
 * Maps CfgSkinning to the CfgSkinning table, keyed by SchemaId, with a required non-Unicode
 * SchemaName of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgSkinningConfiguration : EntityTypeConfiguration<CfgSkinning>
    {
        public CfgSkinningConfiguration()
        {
            ToTable("CfgSkinning");
            HasKey(sc => sc.SchemaId);
            Property(e => e.SchemaName).IsUnicode(false).IsRequired().HasMaxLength(50);
            // SchemaXml is stored in a SQL Server xml column.
            Property(sc => sc.SchemaXml).HasColumnType("xml");
        }
    }
}
