/*
 * Maps ProductColorantKS with a four-part key that the application supplies; its first three parts
 * are the foreign key to ProductColorant.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductColorantKSConfiguration : EntityTypeConfiguration<ProductColorantKS>
    {
        public ProductColorantKSConfiguration()
            : base()
        {
            // Adding ProductBasepaintId to the parent's key allows at most one row per product
            // colorant and basepaint; a second one fails as a duplicate key.
            HasKey(pccks => new { pccks.ProductId, pccks.TintingSystemId, pccks.ColorantId, pccks.ProductBasepaintId });
            Property(pccks => pccks.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pccks => pccks.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pccks => pccks.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(pccks => pccks.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(3);
        }
    }
}
