/*
 * Configures how Entity Framework 6 maps ProductColorant to the ProductColorants table: a
 * three-part key the application supplies, and four required one-to-many links to dependent
 * collections, each keyed back through ProductId, TintingSystemId and ColorantId with cascade
 * delete off.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductColorantConfiguration : EntityTypeConfiguration<ProductColorant>
    {
        public ProductColorantConfiguration()
            : base()
        {
            // The dependents' foreign keys below list the same three properties in this order; EF
            // pairs them by position, so reordering one side alone mismatches the columns.
            HasKey(pc => new { pc.ProductId, pc.TintingSystemId, pc.ColorantId });
            Property(pc => pc.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pc => pc.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pc => pc.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);

            // Without cascade, the database refuses to delete a product colorant that still has
            // rows in any of these four collections until those rows are removed.
            HasMany(e => e.ProductBasepaintConstraints)
                .WithRequired(e => e.ProductColorant)
                .HasForeignKey(e => new { e.ProductId, e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductColorantConstraints)
                .WithRequired(e => e.ProductColorant)
                .HasForeignKey(e => new { e.ProductId, e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductColorantKS)
                .WithRequired(e => e.ProductColorant)
                .HasForeignKey(e => new { e.ProductId, e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

            HasMany(e => e.ProductColorantMultiKS)
                .WithRequired(e => e.ProductColorant)
                .HasForeignKey(e => new { e.ProductId, e.TintingSystemId, e.ColorantId })
                .WillCascadeOnDelete(false);

            this.ToTable("ProductColorants");
        }
    }
}
