/*
 * Maps the brand price entity for price groups to an explicitly named table. Its composite key is
 * brand ID plus price group, and both values come from the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> PriceGroupsBrandPrice entity EF configuration. </summary>
    public class PriceGroupsBrandPriceConfiguration : EntityTypeConfiguration<PriceGroupsBrandPrice>
    {
        /// <summary> Initializes a new instance of the <see cref="PriceGroupsBrandPriceConfiguration" /> class. </summary>
        public PriceGroupsBrandPriceConfiguration()
        {
            // Without this name, EF would derive the table name from the class name by convention.
            ToTable("PriceGroups_BrandPrice");

            // Primary Key
            HasKey(pgbp => new { pgbp.BrandId, pgbp.PriceGroup });

            // Brand ID comes first in the key, so one brand can have a row per price group. For
            // example, (7, 1) and (7, 2) are separate rows, while a repeated (7, 1) breaks the
            // key.
            Property(pgbp => pgbp.BrandId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(pgbp => pgbp.PriceGroup)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
