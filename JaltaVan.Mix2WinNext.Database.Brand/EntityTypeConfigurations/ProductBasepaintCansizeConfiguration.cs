/*
 * Maps the link between a product basepaint and a can size. Both ids form the key, and the barcode
 * and SAP article fields have length limits.
 */
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductBasepaintCansizeConfiguration : EntityTypeConfiguration<ProductBasepaintCansize>
    {
        public ProductBasepaintCansizeConfiguration()
        {
            // Each basepaint has at most one row per can size.
            HasKey(pbc => new { pbc.ProductBasepaintId, pbc.CansizeId });
            Property(pbc => pbc.ProductBasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pbc => pbc.CansizeId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pbc => pbc.Barcode).HasMaxLength(50);
            // A C# property name cannot contain a hyphen, so the "SAP-ArticleID" column name has
            // to be set here. Both text columns hold at most 50 characters.
            Property(pbc => pbc.SapArticleId).HasMaxLength(50).HasColumnName("SAP-ArticleID");
        }
    }
}
