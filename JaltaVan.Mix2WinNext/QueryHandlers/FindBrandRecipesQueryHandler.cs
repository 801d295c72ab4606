/*
 * Returns the recipes of one product within a brand, optionally for a single color. It reads from
 * the brand database named by the main brand, eagerly loading can size, colorant, product tinting
 * system and tinting system can size data.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;

    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    using static Common.GeneralExtensions;

    public class FindBrandRecipesQueryHandler :
        BrandQueryHandler<FindBrandRecipesQuery, IList<Recipe>>
    {
        public FindBrandRecipesQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override IList<Recipe> Handle(FindBrandRecipesQuery query)
        {
            ThrowArgumentNullIfNull(query, nameof(query));

            using (var context = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // The Includes pull in the units of can size, shot size and tinting system so the
                // recipes can be used after disposal. The filter needs both the product id and the
                // owning product's brand id to match.
                var recipes = context
                    .Recipes
                    .AsNoTracking()
                    .Include(r => r.Cansize.Unit)
                    .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                    .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                    .Include(r => r.TintingSystemCansize.TintingSystem.Unit)
                    .Where(r => r.ProductBasepaint.ProductId == query.Product.ProductId && r.ProductBasepaint.Product.BrandId == query.Brand.Brand.BrandId);

                // Without a color, every recipe of the product is returned, across all colors.
                if (query.Color != null)
                {
                    recipes = recipes.Where(r => r.ColorId == query.Color.ColorId);
                }

                // The composed query runs here, once, while the context is still open.
                return recipes.ToList();
            }
        }
    }
}
