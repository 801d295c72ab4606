namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Linq;
    using Mix2WinNext.DataAccessLayer.UserDb;
    using Mix2WinNext.Factories.Contracts;
    using Mix2WinNext.Models.Shared.Recipes;
    using Queries.Contracts;

    /// <summary>
    /// Gets the recipe of an own colour for a product, with the own-colours brand's names of its colorants.
    /// </summary>
    public class GetOwnColorsRecipeQueryHandler : QueryHandler<UserDbContext, GetOwnColorsRecipeQuery, RecipeWithBrandColorants>
    {
        public GetOwnColorsRecipeQueryHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        /// <summary>
        /// Reads from the user database. When several recipes match the colour and product, across
        /// any of its base paints, the first one read is returned; null when none.
        /// </summary>
        protected override RecipeWithBrandColorants HandleInternal(UserDbContext context, GetOwnColorsRecipeQuery query)
        {
            return RecipeWithBrandColorantsReader.Read(
                context,
                query.Brand.Brand.BrandId,
                context.Recipes.Where(r => r.ColorId == query.Color.ColorId && r.ProductBasepaint.ProductId == query.Product.ProductId));
        }
    }
}
