/*
 * Maps ProductBasepaintMultiKS, keyed by basepaint, spectro type and reflection type. One
 * basepaint can therefore hold a separate row for each combination of spectro type and reflection
 * type.
 */
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductBasepaintMultiKSConfiguration : EntityTypeConfiguration<ProductBasepaintMultiKS>
    {
        public ProductBasepaintMultiKSConfiguration()
        {
            HasKey(pbks => new { pbks.ProductBasepaintId, pbks.SpectroTypeId, pbks.ReflectionType });
            Property(pbks => pbks.ProductBasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pbks => pbks.SpectroTypeId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pbks => pbks.ReflectionType).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(2);
            // Data must be present and is stored in an xml-typed column. The application assigns
            // the key columns, which come in order 0 to 2.
            Property(pbks => pbks.Data).IsRequired().HasColumnType("xml");
        }
    }
}
