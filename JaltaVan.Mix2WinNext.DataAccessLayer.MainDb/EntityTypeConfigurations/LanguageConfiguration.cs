using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> Language Entity EF configuration. </summary>
    public class LanguageConfiguration : EntityTypeConfiguration<Language>
    {
        /// <summary> Initializes a new instance of the <see cref="LanguageConfiguration" /> class. </summary>
        public LanguageConfiguration()
        {
            // Explicit name, so EF does not pluralize it by convention.
            ToTable("Language");

            // Primary key
            HasKey(e => e.IsoCode);
            // The ISO code is the string key, and values over 50 characters are rejected.
            Property(l => l.IsoCode).IsRequired().HasMaxLength(50);
            Property(l => l.Name).HasMaxLength(50);
            Property(l => l.Table).HasMaxLength(50);
            // Font names are capped at 20 characters, tighter than the other columns.
            Property(l => l.Font).HasMaxLength(20);
        }
    }
}
