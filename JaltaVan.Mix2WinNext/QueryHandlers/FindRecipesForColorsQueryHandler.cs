/*
 * Looks up the recipes for a set of colors within one product of one brand, with their color, can
 * size, colorant, reflectance and tinting-system data loaded in the same query. The color ids are
 * collected first, then a brand database context is opened by the main brand's database name and
 * the filtered recipes are materialized before it is disposed.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using CSharpFunctionalExtensions;
    using Database.Brand;
    using Database.Brand.Entities;
    using Factories.Contracts;
    using Queries.Contracts;
    using QueryHandlers;
    using JaltaVan.Mix2WinNext.Common;

    public class FindRecipesForColorsQueryHandler : BrandQueryHandler<FindRecipesForColorsQuery, IList<Recipe>>
    {
        public FindRecipesForColorsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override IList<Recipe> Handle(FindRecipesForColorsQuery query)
        {
            query.ThrowArgumentNullIfNull("query");

            // Copying the ids into a local list lets Entity Framework turn the Contains call into
            // an SQL IN filter; an empty Colors list matches no recipes.
            List<int> colorIds = query.Colors
                                        .Select(e => e.ColorId)
                                        .ToList();

            // The database is chosen by the main brand, while the filter below checks the
            // product's brand id against query.Brand.Brand.
            using (BrandDbContext dbContext = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // ToList runs inside the using block, so the untracked results and their included
                // graphs are read before the context is disposed.
                return dbContext.Recipes
                                    .AsNoTracking()
                                    .Include(r => r.Color)
                                        .Include(r => r.Cansize.Unit)
                                        .Include(r => r.Color.ColorCollectionColors.Select(cr => cr.ColorCollection))
                                        .Include(r => r.Color.ColorCollectionColors.Select(cr => cr.ColorCollection).Select(e => e.BrandColorCollections))
                                        .Include(r => r.Color.ColorCollectionColors.Select(cr => cr.ColorCollectionColorNames))
                                        .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                                        .Include(r => r.Color.ColorReflectances)
                                        .Include(r => r.Color.ColorReflectances.Select(cr => cr.Reflectance))
                                        .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                                        .Include(r => r.TintingSystemCansize.TintingSystem.Unit)
                                        .Where(r => colorIds.Contains(r.ColorId)
                                                    && r.ProductBasepaint.ProductId == query.Product.ProductId
                                                    && r.ProductBasepaint.Product.BrandId == query.Brand.Brand.BrandId)
                                        .ToList();
            }
        }
    }
}
