/*
 * Maps InShopCalctype with an application-assigned id and required Name and ShortName, limited to
 * 255 and 50 characters. Every Brand must reference one.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class InShopCalctypeConfiguration : EntityTypeConfiguration<InShopCalctype>
    {
        public InShopCalctypeConfiguration()
        {
            this.Property(isct => isct.InShopCalctypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(isct => isct.Name).IsRequired().HasMaxLength(255);
            this.Property(isct => isct.ShortName).IsRequired().HasMaxLength(50);

            // The relationship is required, and cascade is off, so a calc type that any brand
            // still uses can't be deleted.
            this.HasMany(e => e.Brands).WithRequired(e => e.InShopCalctype).WillCascadeOnDelete(false);
        }
    }
}
