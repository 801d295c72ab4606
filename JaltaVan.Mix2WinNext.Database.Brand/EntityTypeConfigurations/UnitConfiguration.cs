/*
 * Maps Unit for Entity Framework with application-assigned ids, required Name, ShortName and
 * IsVolume, and required links from brands, can sizes and tinting systems to their unit.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class UnitConfiguration : EntityTypeConfiguration<Unit>
    {
        public UnitConfiguration()
        {
            this.Property(u => u.UnitId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(u => u.Name)
                .IsRequired()
                .HasMaxLength(255);

            this.Property(u => u.ShortName)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(u => u.IsVolume)
                .IsRequired();
            
            // With no cascade, deleting a unit still referenced by any brand, can size or tinting
            // system fails instead of removing those rows.
            this.HasMany(e => e.Brands)
                .WithRequired(e => e.Unit)
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.Cansizes)
                .WithRequired(e => e.Unit)
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.TintingSystems)
                .WithRequired(e => e.Unit)
                .WillCascadeOnDelete(false);
        }
    }
}
