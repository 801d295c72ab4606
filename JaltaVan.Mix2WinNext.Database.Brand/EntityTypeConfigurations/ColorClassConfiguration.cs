/*
 * Maps ColorClass with a key assigned by the application and a required, non-cascading link to its
 * per-language names.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorClassConfiguration : EntityTypeConfiguration<ColorClass>
    {
        public ColorClassConfiguration()
        {
            Property(cc => cc.ColorClassId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Each name row must point to a class, and a class that still has names cannot be
            // deleted.
            HasMany(e => e.ColorClassNames)
                .WithRequired(e => e.ColorClass)
                .WillCascadeOnDelete(false);
        }
    }
}
