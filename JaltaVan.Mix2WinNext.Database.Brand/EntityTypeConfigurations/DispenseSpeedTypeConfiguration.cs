/*
 * Maps the DispenseSpeedType lookup entity. Its id is assigned by the application, and Name and
 * ShortName are both required, with length limits of 255 and 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class DispenseSpeedTypeConfiguration : EntityTypeConfiguration<DispenseSpeedType>
    {
        public DispenseSpeedTypeConfiguration()
        {
            this.Property(dst => dst.DispenseSpeedTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(dst => dst.Name).IsRequired().HasMaxLength(255);
            // Unlike the optional ShortName on some other entities, this one must be non-null.
            this.Property(dst => dst.ShortName).IsRequired().HasMaxLength(50);
        }
    }
}
