/*
 * Maps Mix2WinBrand with an id supplied by the application, not generated by the database. Name
 * and ShortName are both required, limited to 255 and 50 characters respectively.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class Mix2WinBrandConfiguration : EntityTypeConfiguration<Mix2WinBrand>
    {
        public Mix2WinBrandConfiguration()
        {
            this.Property(mtwb => mtwb.Mix2WinBrandId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(mtwb => mtwb.Name).IsRequired().HasMaxLength(255);
            this.Property(mtwb => mtwb.ShortName).IsRequired().HasMaxLength(50);
        }
    }
}
