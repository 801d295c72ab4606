/*
 * Maps recipes for Entity Framework with a two-part key that the application supplies, length
 * limits on three text columns, and a required link from each recipe colorant back to its recipe.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RecipeConfiguration : EntityTypeConfiguration<Recipe>
    {
        public RecipeConfiguration()
        {
            // Any foreign key that points here, like the one at the end, must list RecipeId and
            // then ProductBasepaintId, in this order.
            this.HasKey(r => new { r.RecipeId, r.ProductBasepaintId });

            this.Property(r => r.RecipeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);
            this.Property(r => r.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            this.Property(r => r.Laboratory).HasMaxLength(255);
            this.Property(r => r.PigmentClassification).HasMaxLength(100);
            this.Property(r => r.LargoRecipeID).HasMaxLength(50);

            // Colorant rows are not deleted along with their recipe, so deleting a recipe fails
            // while any colorant rows for it remain.
            this.HasMany(e => e.RecipeColorants).WithRequired(e => e.Recipe).HasForeignKey(e => new { e.RecipeId, e.ProductBasepaintId }).WillCascadeOnDelete(false);
        }
    }
}
