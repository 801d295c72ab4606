/*
 * Maps ColorNameType with an application-assigned id and required Name and ShortName of at most
 * 255 and 50 characters. Its ColorCollectionColorNames are required dependents that aren't deleted
 * with it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ColorNameTypeConfiguration : EntityTypeConfiguration<ColorNameType>
    {
        public ColorNameTypeConfiguration()
        {
            this.Property(cnt => cnt.ColorNameTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(cnt => cnt.Name).IsRequired().HasMaxLength(255);
            this.Property(cnt => cnt.ShortName).IsRequired().HasMaxLength(50);
            // With cascade off, a name type still referenced by color-collection color names can't
            // be deleted.
            this.HasMany(e => e.ColorCollectionColorNames).WithRequired(e => e.ColorNameType).WillCascadeOnDelete(false);
        }
    }
}
