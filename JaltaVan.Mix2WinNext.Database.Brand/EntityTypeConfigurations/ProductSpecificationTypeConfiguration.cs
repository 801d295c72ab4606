/*
 * Configures ProductSpecificationType with an application-assigned id, a required Name of at most
 * 255 characters and a shorter optional ShortName.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductSpecificationTypeConfiguration : EntityTypeConfiguration<ProductSpecificationType>
    {
        public ProductSpecificationTypeConfiguration()
        {
            Property(pst => pst.ProductSpecificationTypeId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            Property(pst => pst.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(pst => pst.ShortName)
                .HasMaxLength(50);

            // Every specification must belong to a type, and without cascading a type still used
            // by specifications cannot be deleted.
            HasMany(e => e.ProductSpecifications)
                .WithRequired(e => e.ProductSpecificationType)
                .WillCascadeOnDelete(false);
        }
    }
}
