/*
 * Returns all recipes of one colour whose product belongs to the query's brand. They are read from
 * that brand's database with the can size and unit, the colorants, and the product's tinting
 * system, shot size and unit.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// Finds the recipes of a colour in every product of the brand.
    /// </summary>
    public class FindRecipesForColorQueryHandler : BrandQueryHandler<FindRecipesForColorQuery, IList<Recipe>>
    {
        public FindRecipesForColorQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        public override IList<Recipe> Handle(FindRecipesForColorQuery query)
        {
            // The database is chosen by query.Brand.MainBrand.DatabaseName, while the Where below
            // narrows to query.Brand.Brand.BrandId within it.
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Every related entity must be included here because the context is disposed on
                // return. The recipes are untracked, and no match gives an empty list.
                return context.Recipes
                    .AsNoTracking()
                    .Include(r => r.Cansize.Unit)
                    .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                    .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                    .Where(r => r.ColorId == query.Color.ColorId && r.ProductBasepaint.Product.BrandId == query.Brand.Brand.BrandId)
                    .ToList();
            }
        }
    }
}
