/*
 * Maps the link between products and color collections, keyed on both ids together so each product
 * and collection pair occurs at most once.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductColorCollectionConfiguration : EntityTypeConfiguration<ProductColorCollection>
    {
        public ProductColorCollectionConfiguration()
        {
            // Column orders 0 and 1 below fix the key order, which is also the argument order
            // DbSet.Find expects: Find(productId, colorCollectionId).
            HasKey(pcc => new { pcc.ProductId, pcc.ColorCollectionId });

            Property(pcc => pcc.ProductId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(pcc => pcc.ColorCollectionId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);
        }
    }
}
