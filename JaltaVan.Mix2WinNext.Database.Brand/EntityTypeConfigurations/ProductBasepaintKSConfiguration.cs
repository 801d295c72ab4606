/*
 * Maps ProductBasepaintKS with the basepaint id as its only key, so each basepaint has at most one
 * row. That id comes from the parent basepaint, not from the database.
 */
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductBasepaintKSConfiguration : EntityTypeConfiguration<ProductBasepaintKS>
    {
        public ProductBasepaintKSConfiguration()
        {
            HasKey(pbks => pbks.ProductBasepaintId);
            Property(pbks => pbks.ProductBasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
        }
    }
}
