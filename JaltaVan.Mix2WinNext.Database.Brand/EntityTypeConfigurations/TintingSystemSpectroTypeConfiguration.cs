/*
 * Maps the pairing of tinting systems with spectro types as a two-part key, TintingSystemId first
 * and SpectroTypeId second. The application sets both, since the database generates neither.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class TintingSystemSpectroTypeConfiguration : EntityTypeConfiguration<TintingSystemSpectroType>
    {
        public TintingSystemSpectroTypeConfiguration()
        {
            // Under this key, each tinting system can list a given spectro type only once.
            this.HasKey(tsp => new { tsp.TintingSystemId, tsp.SpectroTypeId });

            this.Property(tsp => tsp.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            this.Property(tsp => tsp.SpectroTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);
            this.Property(tsp => tsp.DisplayOrder);
        }
    }
}
