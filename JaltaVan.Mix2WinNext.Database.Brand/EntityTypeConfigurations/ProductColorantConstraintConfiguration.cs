/*
 * Maps ProductColorantConstraint with a five-part key whose values the application sets on every
 * insert, and leaves its table name to the model's conventions.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductColorantConstraintConfiguration : EntityTypeConfiguration<ProductColorantConstraint>
    {
        public ProductColorantConstraintConfiguration()
            : base()
        {
            // ProductId, TintingSystemId and ColorantId in this key also form the foreign key to
            // ProductColorant, so each product colorant can hold one constraint per basepaint and
            // colorant set pair.
            HasKey(pcc => new { pcc.ProductBasepaintId, pcc.ProductId, pcc.TintingSystemId, pcc.ColorantId, pcc.ColorantSetId });
            Property(pcc => pcc.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(pcc => pcc.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(pcc => pcc.TintingSystemId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(pcc => pcc.ColorantId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(3);
            Property(pcc => pcc.ColorantSetId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(4);
        }
    }
}
