namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Color collection color recipe configuration.
    /// </summary>
    public class ColorCollectionColorRecipeConfiguration : EntityTypeConfiguration<ColorCollectionColorRecipe>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorCollectionColorRecipeConfiguration"/> class.
        /// </summary>
        public ColorCollectionColorRecipeConfiguration()
        {
            // A recipe may appear once for each combination of color collection color and base
            // paint.
            this.HasKey(cccr => new { cccr.ColorCollectionColorId, cccr.RecipeId, cccr.ProductBasepaintId });
            // The table name is set explicitly here rather than left to convention.
            this.ToTable("ColorCollectionColorRecipes");
        }
    }
}
