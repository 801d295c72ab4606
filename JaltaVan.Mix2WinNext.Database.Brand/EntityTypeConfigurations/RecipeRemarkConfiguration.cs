/*
 * Maps the link between a recipe and a remark. Its key has three parts, the recipe, base paint and
 * remark ids, and the database generates none of them, so the application must set all three
 * before saving.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RecipeRemarkConfiguration : EntityTypeConfiguration<RecipeRemark>
    {
        public RecipeRemarkConfiguration()
        {
            this.HasKey(rr => new { rr.RecipeId, rr.ProductBasepaintId, rr.RemarkId });

            // Column orders 0 to 2 follow the key order given above.
            this.Property(rr => rr.RecipeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            this.Property(rr => rr.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);
            this.Property(rr => rr.RemarkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(2);
        }
    }
}
