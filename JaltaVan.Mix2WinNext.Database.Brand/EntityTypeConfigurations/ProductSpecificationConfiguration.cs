/*
 * Configures ProductSpecification with application-assigned ids and a required link to its names.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductSpecificationConfiguration : EntityTypeConfiguration<ProductSpecification>
    {
        public ProductSpecificationConfiguration()
        {
            Property(ps => ps.ProductSpecificationId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Cascade is off, so a specification's name rows must be removed before the
            // specification itself.
            HasMany(e => e.ProductSpecificationNames)
                .WithRequired(e => e.ProductSpecification)
                .WillCascadeOnDelete(false);
        }
    }
}
