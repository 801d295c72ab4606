/*
 * Maps ColorReflectance to a table keyed on the color and tinting system pair, with both ids
 * supplied by the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ColorReflectanceConfiguration : EntityTypeConfiguration<ColorReflectance>
    {
        public ColorReflectanceConfiguration()
        {
            // The key allows only one reflectance row for each color in each tinting system; a
            // second row for the same pair is rejected.
            this.HasKey(cr => new { cr.ColorId, cr.TintingSystemId });
            // ColorId takes column position 0 and TintingSystemId position 1.
            this.Property(cr => cr.ColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            this.Property(cr => cr.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
        }
    }
}
