/*
 * Maps the link entity between tinting-system combinations and tinting systems to an explicitly
 * named table. Its two-part key takes both values from the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> TintingSystem_TSCombi entity EF configuration. </summary>
    public class TintingSystemTsCombiConfiguration : EntityTypeConfiguration<TintingSystemTsCombi>
    {
        /// <summary> Initializes a new instance of the <see cref="TintingSystemTsCombiConfiguration" /> class. </summary>
        public TintingSystemTsCombiConfiguration()
        {
            // Without this name, EF would derive the table name from the class name by convention.
            ToTable("TintingSystem_TSCombi");

            // Primary Key
            HasKey(tsc => new { tsc.TsCombiId, tsc.TintingSystemId });

            // Combination ID is ordered first in the key, so one combination can list many tinting
            // systems, but each system only once. For example, (4, 10) and (4, 11) are allowed,
            // while a second (4, 10) is not.
            Property(tsc => tsc.TsCombiId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(tsc => tsc.TintingSystemId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
