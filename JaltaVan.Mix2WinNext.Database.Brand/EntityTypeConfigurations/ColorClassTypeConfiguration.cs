/*
 * Maps ColorClassType with an id assigned by the application, a required Name of up to 255
 * characters, an optional ShortName of up to 50, and a set of required child color classes.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorClassTypeConfiguration : EntityTypeConfiguration<ColorClassType>
    {
        public ColorClassTypeConfiguration()
        {
            Property(cct => cct.ColorClassTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(cct => cct.Name).IsRequired().HasMaxLength(255);
            Property(cct => cct.ShortName).HasMaxLength(50).IsOptional();

            // Every ColorClass needs a type, and a type that classes still reference cannot be
            // deleted because the link does not cascade.
            HasMany(e => e.ColorClasses)
                .WithRequired(e => e.ColorClassType)
                .WillCascadeOnDelete(false);
        }
    }
}
