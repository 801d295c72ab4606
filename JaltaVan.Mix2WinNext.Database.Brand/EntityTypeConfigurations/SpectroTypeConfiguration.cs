/*
 * Maps spectro types with ids that the application supplies and a required name. Each base paint
 * multi-KS row and each colorant multi-KS row points to exactly one spectro type.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class SpectroTypeConfiguration : EntityTypeConfiguration<SpectroType>
    {
        public SpectroTypeConfiguration()
        {
            this.Property(s => s.SpectroTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(s => s.Name).IsRequired().HasMaxLength(255);

            // Neither set of child rows is removed with its spectro type, so those rows must be
            // deleted first.
            this.HasMany(e => e.ProductBasepaintMultiKS).WithRequired(e => e.SpectroType).WillCascadeOnDelete(false);
            this.HasMany(e => e.ProductColorantMultiKS).WithRequired(e => e.SpectroType).WillCascadeOnDelete(false);
        }
    }
}
