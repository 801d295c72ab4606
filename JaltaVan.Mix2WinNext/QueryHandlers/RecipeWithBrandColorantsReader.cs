/*
 * Loads the first recipe of a given recipe query with its can size, colorants, product tinting
 * system and units. The same context then runs two further queries. One fetches the brand colorant
 * entries of the given brand for the recipe's colorants. The other fetches the remark names of the
 * recipe's remarks.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    /// <summary>
    /// Reads the first of some recipes with the brand's names of its colorants and its remarks.
    /// </summary>
    internal static class RecipeWithBrandColorantsReader
    {
        public static RecipeWithBrandColorants Read(BrandDbContext context, int brandId, IQueryable<Recipe> recipes)
        {
            // FirstOrDefault has no OrderBy here, so when the query matches several recipes the
            // database decides which comes first.
            var recipe = recipes
                .AsNoTracking()
                .Include(r => r.Cansize.Unit)
                .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                .Include(r => r.TintingSystemCansize.TintingSystem.Unit)
                .FirstOrDefault();
            // When nothing matches, callers get null rather than an object with empty lists.
            if (recipe == null)
            {
                return null;
            }

            // Only brand colorant entries whose BrandId equals brandId and whose colorant the
            // recipe uses are kept, so a colorant with no entry for that brand has none.
            var colorantIds = recipe.RecipeColorants.Select(e => e.ColorantId).ToList();
            // The remark ids are loaded into memory first so the next query can send them as a
            // list for Contains. Every RemarkName row of those remarks is returned.
            var remarkIds = context.RecipeRemarks.Where(rr => rr.RecipeId == recipe.RecipeId).OrderBy(rr => rr.DisplayOrder).Select(rr => rr.RemarkId).ToList();
            // Unlike the recipe, the two lists are read without AsNoTracking, so the context
            // tracks them.
            return new RecipeWithBrandColorants
            {
                Recipe = recipe,
                BrandColorants = context.BrandColorants.Include(e => e.Colorant).Where(e => e.BrandId == brandId && colorantIds.Contains(e.ColorantId)).ToList(),
                Remarks = context.RemarkNames.Where(e => remarkIds.Contains(e.RemarkId)).ToList()
            };
        }
    }
}
