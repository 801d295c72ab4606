/*
 * Maps RecipeColorant rows with a four-part key, so only one row can exist for each combination of
 * recipe, product base paint, tinting system and colorant.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RecipeColorantConfiguration : EntityTypeConfiguration<RecipeColorant>
    {
        public RecipeColorantConfiguration()
        {
            // Column orders 0 to 3 follow this list, so Find expects the ids in that order, as in
            // Find(recipeId, productBasepaintId, tintingSystemId, colorantId); no part is
            // database-generated.
            HasKey(rc => new { rc.RecipeId, rc.ProductBasepaintId, rc.TintingSystemId, rc.ColorantId });

            Property(rc => rc.RecipeId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(rc => rc.ProductBasepaintId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            Property(rc => rc.TintingSystemId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(2);

            Property(rc => rc.ColorantId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(3);
        }
    }
}
