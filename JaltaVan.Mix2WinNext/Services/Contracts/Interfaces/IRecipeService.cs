/*
 * Looks up recipes, base paints and colorants from brand sources and own-color sources, each
 * through its own query object. Brand queries run asynchronously and own-color queries run
 * synchronously.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Queries.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using Database.Brand.Entities;
    using Entities.General;
    using JaltaVan.VALTETIA.Acropolis.Results;

    public interface IRecipeService
    {
        Task<IList<string>> GetUniqueBasePaintsAsync(FindBrandRecipesQuery query);
        IList<string> GetUniqueBasePaints(FindOwnColorsRecipesQuery query);
        /// <summary>
        /// Finds a base paint by its name within a given brand and product.
        /// </summary>
        ProductBasepaint GetBasePaint(ExtendedBrand brand, Product product, string basePaintName);
        Task<RecipeWithBrandColorants> GetRecipeAsync(GetRecipeWithBrandColorantsQuery query);
        RecipeWithBrandColorants GetRecipe(GetOwnColorsRecipeQuery query);
        IList<BrandColorant> GetBrandColorants(ExtendedBrand brand);
        /// <summary>
        /// The plural and singular color queries both return a list of recipes.
        /// </summary>
        IList<Recipe> GetRecipesForColors(FindRecipesForColorsQuery query);
        IList<Recipe> GetRecipesForColor(FindRecipesForColorQuery query);
        RecipeWithBrandColorants GetRecipeById(GetRecipeByIdQuery query);
        /// <summary>
        /// Builds the expanded qualities model from the original RecipeQualitiesInfo passed in.
        /// </summary>
        Models.ExpandedRecipeQualitiesInfo CalculateExpandedQualities(RecipeQualitiesInfo original);
    }
}
