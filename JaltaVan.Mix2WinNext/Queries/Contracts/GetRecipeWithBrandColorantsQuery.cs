/*
 * Describes a recipe lookup whose result is a Maybe of RecipeWithBrandColorants, so a handler can
 * return an empty result. Brand, product, color collection and found color go to the RecipeQuery
 * base, and the base paint name and optional recipe id are stored here.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using CSharpFunctionalExtensions;

    using DatabaseEntities = JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using Recipe = JaltaVan.Mix2WinNext.Models.Shared.Recipes.RecipeWithBrandColorants;

    public class GetRecipeWithBrandColorantsQuery : RecipeQuery, IQuery<Maybe<Recipe>>
    {
        public GetRecipeWithBrandColorantsQuery(
            ExtendedBrand selectedBrand,
            DatabaseEntities.Product selectedProduct,
            DatabaseEntities.BrandColorCollection colorCollection,
            FoundColor selectedColor,
            string basePaint,
            int? recipeId)
            : base(selectedBrand, selectedProduct, colorCollection, selectedColor)
        {
            BasePaint = basePaint;
            RecipeId = recipeId;
        }

        public string BasePaint { get; }

        /// <summary>
        /// Null when no specific recipe id was supplied.
        /// </summary>
        public int? RecipeId { get; }
    }
}
