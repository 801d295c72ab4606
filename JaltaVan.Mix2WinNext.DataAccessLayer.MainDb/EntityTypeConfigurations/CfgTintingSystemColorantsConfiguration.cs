/*
 * Maps the link entity that pairs a tinting system with a colorant to an explicitly named table.
 * Its two-part key takes both values from the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> CFGTintingSystem_Colorants entity EF configuration. </summary>
    public class CfgTintingSystemColorantsConfiguration : EntityTypeConfiguration<CfgTintingSystemColorants>
    {
        /// <summary> Initializes a new instance of the <see cref="CfgTintingSystemColorantsConfiguration" /> class. </summary>
        public CfgTintingSystemColorantsConfiguration()
        {
            // Without this explicit name, EF would derive the table name from the class name by
            // convention.
            ToTable("CfgTintingSystem_Colorants");

            // Primary Key
            HasKey(tsc => new { tsc.TintingSystemId, tsc.ColorantId });

            // Neither key part is generated by the database, and because the pair is the key, a
            // given system–colorant pairing can be stored only once.
            Property(tsc => tsc.TintingSystemId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            Property(tsc => tsc.ColorantId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
