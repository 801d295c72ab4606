/*
 * Maps per-language names for a specification, keyed on specification id plus language id, so each
 * specification has at most one name per language.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductSpecificationNameConfiguration : EntityTypeConfiguration<ProductSpecificationName>
    {
        public ProductSpecificationNameConfiguration()
        {
            // Column orders 0 and 1 set the key order, so Find takes (productSpecificationId,
            // languageId).
            HasKey(psn => new { psn.ProductSpecificationId, psn.LanguageId });

            Property(psn => psn.ProductSpecificationId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(psn => psn.LanguageId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            // Name becomes non-null with at most 255 characters, while ShortName stays optional.
            Property(psn => psn.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(psn => psn.ShortName)
                .HasMaxLength(50);
        }
    }
}
