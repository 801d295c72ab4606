/*
 * Configures the Product entity with an application-assigned key, required and length-limited text
 * columns, and its links to other entities. The one-to-many links to dependents are required and
 * never cascade deletes. Two named join tables carry the many-to-many links to specifications and
 * remarks.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductConfiguration : EntityTypeConfiguration<Product>
    {
        public ProductConfiguration()
        {
            // Ids are supplied by the application, not generated by the database; with no HasKey
            // here, ProductId serves as the key by EF's Id naming convention.
            Property(p => p.ProductId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            Property(p => p.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(p => p.ShortName)
                .HasMaxLength(50);

            Property(p => p.AlternativeName)
                .HasMaxLength(50);

            Property(p => p.BinderClassification)
                .HasMaxLength(50);

            Property(p => p.SDSDescription)
                .HasMaxLength(255);

            Property(p => p.TDSDescription)
                .HasMaxLength(255);

            Property(p => p.ExcludeForCalculations)
                .IsRequired();

            // Each dependent needs a Product, and with cascade off a product that still has
            // dependents cannot be deleted until they are removed.
            HasMany(e => e.ColorProductAvailabilities)
                .WithRequired(e => e.Product)
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductBasepaints)
                .WithRequired(e => e.Product)
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductColorants)
                .WithRequired(e => e.Product)
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductColorCollections)
                .WithRequired(e => e.Product)
                .WillCascadeOnDelete(false);

            // RelatedProductColors refers to Product twice, so each link names its foreign key
            // explicitly: ProductId for the owning product and RelatedProductId for the related
            // one.
            HasMany(e => e.RelatedProductColors)
                .WithRequired(e => e.Product)
                .HasForeignKey(e => e.ProductId)
                .WillCascadeOnDelete(false);

            HasMany(e => e.RelatedProductColors1)
                .WithRequired(e => e.Product1)
                .HasForeignKey(e => e.RelatedProductId)
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductSpecifications)
                .WithMany(e => e.Products)
                .Map(m => m.ToTable("ProductProductSpecifications").MapLeftKey("ProductId").MapRightKey("ProductSpecificationId"));

            HasMany(e => e.Remarks)
                .WithMany(e => e.Products)
                .Map(m => m.ToTable("ProductRemarks").MapLeftKey("ProductId").MapRightKey("RemarkId"));
        }
    }
}
