/*
 * Maps Language for Entity Framework: the application supplies LanguageId values rather than the
 * database, Name is required with at most 255 characters, and ShortName is optional with at most
 * 50.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class LanguageConfiguration : EntityTypeConfiguration<Language>
    {
        public LanguageConfiguration()
        {
            this.Property(u => u.LanguageId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(u => u.Name)
                .IsRequired()
                .HasMaxLength(255);

            this.Property(u => u.ShortName)
                .HasMaxLength(50);
        }
    }
}
