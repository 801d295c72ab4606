/*
 * Brand-scoped query for recommended undercoats, identified by product, base paint and colour ids
 * and an optional recipe id, returning a List of RecommendedUndercoat.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    /// <summary>
    /// Query to find the recommended undercoats of a recipe.
    /// </summary>
    public class FindRecommendedUndercoatQuery : BrandQuery<List<RecommendedUndercoat>>
    {
        public FindRecommendedUndercoatQuery(ExtendedBrand extendedBrand, int productId, int basePaintId, int colorId, int? recipeId)
            : base(extendedBrand)
        {
            this.ProductId = productId;
            this.BasePaintId = basePaintId;
            this.ColorId = colorId;
            // RecipeId is the only nullable id, so a query can name a colour without a specific
            // recipe.
            this.RecipeId = recipeId;
        }

        public int ProductId { get; }

        public int BasePaintId { get; }

        public int ColorId { get; }

        public int? RecipeId { get; }
    }
}
