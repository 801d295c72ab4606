/*
 * Finds a recipe by color, product, brand and base paint name in the main brand's database. It
 * then loads the brand's colorant rows for that recipe's colorants and the name rows of the
 * recipe's remarks. The result is None when nothing matches. All four queries run on one context,
 * which is disposed before the result is returned.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using CSharpFunctionalExtensions;

    public class GetRecipeWithBrandColorantsQueryHandler : AsyncBrandQueryHandler<GetRecipeWithBrandColorantsQuery, Maybe<RecipeWithBrandColorants>>
    {
        public GetRecipeWithBrandColorantsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override async Task<Maybe<RecipeWithBrandColorants>> HandleAsync(GetRecipeWithBrandColorantsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            List<Recipe> recipes;

            using (var dbContext = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Every recipe that matches the color, product, brand and base paint name is
                // loaded untracked. The includes bring in the units, colorants and tinting-system
                // data that callers read from the chosen recipe.
                recipes = await dbContext
                    .Recipes
                    .AsNoTracking()
                    .Include(r => r.Cansize.Unit)
                    .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                    .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                    .Include(r => r.TintingSystemCansize.TintingSystem.Unit)
                    .Where(r => r.ColorId == query.Color.ColorId
                             && r.ProductBasepaint.ProductId == query.Product.ProductId
                             && r.ProductBasepaint.Product.BrandId == query.Brand.Brand.BrandId
                             && r.ProductBasepaint.Name == query.BasePaint)
                    .ToListAsync()
                    .ConfigureAwait(false);

                Recipe recipe = null;

                // If a RecipeId is given but is not among the matches, the first match is used
                // instead of None. Without a RecipeId, the first match is taken in database order,
                // because the query has no OrderBy.
                if (query.RecipeId.HasValue)
                {
                    recipe = recipes.FirstOrDefault(r => r.RecipeId == query.RecipeId)
                        ?? recipes.FirstOrDefault();
                }
                else
                {
                    recipe = recipes.FirstOrDefault();
                }

                if (recipe == null)
                {
                    return Maybe<RecipeWithBrandColorants>.None;
                }

                // The colorant ids come from the included RecipeColorants. Contains on this
                // in-memory list becomes an SQL IN, which the Where limits to the query's brand.
                var colorantIds = recipe.RecipeColorants.Select(e => e.ColorantId).ToList();

                var brandColorants = await dbContext.BrandColorants
                    .Include(e => e.Colorant)
                    .Where(e => e.BrandId == query.Brand.Brand.BrandId && colorantIds.Contains(e.ColorantId))
                    .ToListAsync().ConfigureAwait(false);

                // Only the remark ids are projected, in display order. They narrow the name lookup
                // below.
                var recipeRemarksIds = await dbContext
                    .RecipeRemarks
                    .Where(rr => rr.RecipeId == recipe.RecipeId)
                    .OrderBy(rr => rr.DisplayOrder)
                    .Select(rr => rr.RemarkId)
                    .ToListAsync().ConfigureAwait(false);

                // Name rows are matched by remark id alone. A remark can add several name rows,
                // and the query does not order these rows by the remark display order.
                var remarks = await dbContext.RemarkNames.Where(e => recipeRemarksIds.Contains(e.RemarkId)).ToListAsync().ConfigureAwait(false);

                var result = new RecipeWithBrandColorants() 
                { 
                    Recipe = recipe, 
                    BrandColorants = brandColorants,
                    Remarks = remarks
                };

                return result;
            }
        }
    }
}
