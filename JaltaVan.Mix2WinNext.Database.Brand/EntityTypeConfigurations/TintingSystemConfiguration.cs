/*
 * Maps TintingSystem for Entity Framework. Ids come from the application, and Name and ShortName
 * are required with limits of 255 and 50. Each reflectance, product, can size and colorant link
 * must have a tinting system.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class TintingSystemConfiguration : EntityTypeConfiguration<TintingSystem>
    {
        public TintingSystemConfiguration()
        {
            this.Property(ts => ts.TintingSystemId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(ts => ts.Name)
                .IsRequired()
                .HasMaxLength(255);

            this.Property(ts => ts.ShortName)
                .IsRequired()
                .HasMaxLength(50);

            // Cascade is off for all four relationships, so a tinting system that still has any of
            // these dependents cannot be deleted until they are removed or reassigned.
            this.HasMany(e => e.ColorReflectances)
                .WithRequired(e => e.TintingSystem)
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.Products)
                .WithRequired(e => e.TintingSystem)
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.TintingSystemCansizes)
                .WithRequired(e => e.TintingSystem)
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.TintingSystemColorants)
                .WithRequired(e => e.TintingSystem)
                .WillCascadeOnDelete(false);
        }
    }
}
