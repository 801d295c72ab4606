/*
 * Maps ProductBasepaintConstraint, which holds per-colorant minimum and maximum percentages for a
 * basepaint within a product and tinting system. All four ids form the key.
 */
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductBasepaintConstraintConfiguration : EntityTypeConfiguration<ProductBasepaintConstraint>
    {
        public ProductBasepaintConstraintConfiguration()
        {
            // Each combination of basepaint, product, tinting system and colorant holds one pair
            // of limits. Column orders 0 to 3 fix the key columns in that sequence.
            HasKey(pbc => new { pbc.ProductBasepaintId, pbc.ProductId, pbc.TintingSystemId, pbc.ColorantId });
            Property(pbc => pbc.ProductBasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pbc => pbc.ProductId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pbc => pbc.TintingSystemId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(pbc => pbc.ColorantId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(3);
            // The properties keep full names, but the columns use the shorter Pct suffix, the same
            // names ProductBasepaintConfiguration maps for the basepaint's own limits.
            Property(pbc => pbc.MaxColorantPercentage).HasColumnName("MaxColorantPct");
            Property(pbc => pbc.MinColorantPercentage).HasColumnName("MinColorantPct");
        }
    }
}
