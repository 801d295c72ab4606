/*
 * Maps TintingSystemColorant for Entity Framework with a two-part key, tinting system and
 * colorant, that the database does not generate. Name and DoNotDispense are required.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class TintingSystemColorantConfiguration : EntityTypeConfiguration<TintingSystemColorant>
    {
        public TintingSystemColorantConfiguration()
        {
            this.HasKey(tsc => new { tsc.TintingSystemId, tsc.ColorantId });

            // Column orders 0 and 1 follow the key's order. The HasForeignKey pairs below list the
            // ids in that same order, because Entity Framework matches composite foreign keys to
            // keys by position.
            this.Property(tsc => tsc.TintingSystemId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            this.Property(tsc => tsc.ColorantId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            this.Property(tsc => tsc.Name)
                .IsRequired()
                .HasMaxLength(255);

            this.Property(tsc => tsc.ShortName)
                .HasMaxLength(50);

            this.Property(tsc => tsc.DoNotDispense)
                .IsRequired();

            // Cascade is off, so deleting a tinting system colorant still used by product or
            // recipe colorants is refused by the foreign key instead of removing those rows.
            this.HasMany(e => e.ProductColorants)
                .WithRequired(e => e.TintingSystemColorant)
                .HasForeignKey(e => new { e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

            this.HasMany(e => e.RecipeColorants)
                .WithRequired(e => e.TintingSystemColorant)
                .HasForeignKey(e => new { e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

        }
    }
}
