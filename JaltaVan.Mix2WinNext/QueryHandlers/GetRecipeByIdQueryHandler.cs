/*
 * Gets one recipe by id from the brand database of the query's main brand.
 * RecipeWithBrandColorantsReader then adds the brand's colorant entries and the recipe's remark
 * names.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// Gets a recipe of the brand by its id, with the brand's names of its colorants.
    /// </summary>
    public class GetRecipeByIdQueryHandler : BrandQueryHandler<GetRecipeByIdQuery, RecipeWithBrandColorants>
    {
        public GetRecipeByIdQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        public override RecipeWithBrandColorants Handle(GetRecipeByIdQuery query)
        {
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // The reader runs all of its queries before the using block disposes the context.
                // An unknown id gives null.
                return RecipeWithBrandColorantsReader.Read(context, query.Brand.Brand.BrandId, context.Recipes.Where(r => r.RecipeId == query.RecipeId));
            }
        }
    }
}
