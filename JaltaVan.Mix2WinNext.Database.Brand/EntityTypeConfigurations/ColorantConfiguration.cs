/*
 * Maps Colorant with an id assigned by the application, as the required parent of brand and
 * tinting-system link rows.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorantConfiguration : EntityTypeConfiguration<Colorant>
    {
        public ColorantConfiguration()
        {
            Property(c => c.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Neither link cascades, so a colorant that a brand or tinting system still uses
            // cannot be deleted until those rows are removed.
            HasMany(e => e.BrandColorants)
                .WithRequired(e => e.Colorant)
                .WillCascadeOnDelete(false);

            HasMany(e => e.TintingSystemColorants)
                .WithRequired(e => e.Colorant)
                .WillCascadeOnDelete(false);
        }
    }
}
