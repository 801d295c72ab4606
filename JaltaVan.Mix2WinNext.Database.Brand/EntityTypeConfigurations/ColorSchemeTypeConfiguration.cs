using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="ColorSchemeTypeConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{ColorSchemeType}" />
    public class ColorSchemeTypeConfiguration : EntityTypeConfiguration<ColorSchemeType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSchemeTypeConfiguration" /> class.
        /// </summary>
        public ColorSchemeTypeConfiguration()
        {
             // This is a single-column key with no generation option set, so EF's default
             // conventions decide generation.
             HasKey(cst => cst.ColorSchemeTypeId);

            // Name is non-null, capped at 255 characters, and checked on save.
            Property(bc => bc.Name)
                .IsRequired()
                .HasMaxLength(255);
        }
    }
}
