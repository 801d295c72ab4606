/*
 * Maps each pairing of a tinting system with a can size, keyed by both ids, which the application
 * supplies. It has a required name and an optional short name, and recipes link to it through a
 * matching two-column foreign key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class TintingSystemCansizeConfiguration : EntityTypeConfiguration<TintingSystemCansize>
    {
        public TintingSystemCansizeConfiguration()
        {
            this.HasKey(tsc => new { tsc.TintingSystemId, tsc.CansizeId });

            this.Property(tsc => tsc.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            this.Property(tsc => tsc.CansizeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);
            this.Property(tsc => tsc.Name).IsRequired().HasMaxLength(255);
            this.Property(tsc => tsc.ShortName).HasMaxLength(50);

            // The recipe's TintingSystemId and CansizeId must follow this key order, and deleting
            // a pairing fails while recipes still use it.
            this.HasMany(e => e.Recipes).WithRequired(e => e.TintingSystemCansize).HasForeignKey(e => new { e.TintingSystemId, e.CansizeId }).WillCascadeOnDelete(false);
        }
    }
}
