/*
 * Maps ProductColorantMultiKS with a six-part key that the application supplies and a required
 * Data column stored as xml; the first three key parts are the foreign key to ProductColorant.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductColorantMultiKSConfiguration : EntityTypeConfiguration<ProductColorantMultiKS>
    {
        public ProductColorantMultiKSConfiguration()
            : base()
        {
            // Unlike ProductColorantKS, one product colorant and basepaint pair may hold several
            // rows, one per SpectroTypeId and ReflectionType combination.
            HasKey(pccks => new { pccks.ProductId, pccks.TintingSystemId, pccks.ColorantId, pccks.ProductBasepaintId, pccks.SpectroTypeId, pccks.ReflectionType });
            Property(pccks => pccks.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pccks => pccks.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pccks => pccks.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(pccks => pccks.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(3);
            Property(pccks => pccks.SpectroTypeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(4);
            Property(pccks => pccks.ReflectionType).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(5);
            // IsRequired makes the column non-nullable, so saving a row whose Data is null fails
            // validation; xml is a SQL Server column type.
            Property(pccks => pccks.Data).IsRequired().HasColumnType("xml");
        }
    }
}
