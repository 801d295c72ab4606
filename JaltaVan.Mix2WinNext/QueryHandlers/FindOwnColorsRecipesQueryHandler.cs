/*
 * Loads the recipes for one color, eagerly including their colorants, can size units and tinting
 * system details. Recipes linked directly to the requested color collection color are tried first.
 * Only when there are none does RetrieveViaCustomerColors look them up by product and color,
 * optionally limited to the customer's colors.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Mix2WinNext.Database.Brand.Entities;
    using Mix2WinNext.DataAccessLayer.UserDb;
    using Mix2WinNext.Factories.Contracts;
    using Queries.Contracts;

    public class FindOwnColorsRecipesQueryHandler : QueryHandler<UserDbContext, FindOwnColorsRecipesQuery, IList<Recipe>>
    {
        public FindOwnColorsRecipesQueryHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        protected override IList<Recipe> HandleInternal(UserDbContext context, FindOwnColorsRecipesQuery query)
        {
            // OfType keeps only recipes stored as color collection color recipes. The list is
            // materialized before Cast, so the result can be typed as plain Recipe.
            var retrieveFromProductIncludingRecipe = context.Recipes
                .OfType<Mix2WinNext.Entities.User.ColorCollectionColorRecipe>()
                .Where(cccr => cccr.ColorCollectionColorId == query.ColorCollectionColorId)
                .Include(r => r.Cansize.Unit)
                .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                .Include(r => r.TintingSystemCansize.TintingSystem.Unit).ToList().Cast<Recipe>().ToList();

            if (!retrieveFromProductIncludingRecipe.Any())
            {
                retrieveFromProductIncludingRecipe = RetrieveViaCustomerColors(context, query);
            }

            return retrieveFromProductIncludingRecipe;
        }

        /// <summary>
        /// The customer scope here compares color ids: the list holds the ColorId of each of the
        /// customer's color collection colors.
        /// </summary>
        private static List<Recipe> RetrieveViaCustomerColors(UserDbContext context, FindOwnColorsRecipesQuery query)
        {
            // Without a customer this list stays empty, and the filter that uses it is skipped as
            // well.
            var customerColorCollectionColors = new List<int>();

            if (query.CustomerId.HasValue)
            {
                customerColorCollectionColors = context
                                     .CustomerColorCollectionColors
                                     .Where(e => e.CustomerId == query.CustomerId.Value)
                                     .Select(e => e.ColorCollectionColor.ColorId).ToList();
            }

            // Unlike the first lookup, these recipes are read without change tracking.
            var recipes = context
                            .Recipes
                            .AsNoTracking()
                            .Include(r => r.Cansize.Unit)
                            .Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant))
                            .Include(r => r.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                            .Include(r => r.TintingSystemCansize.TintingSystem.Unit)
                            .Where(r => r.ProductBasepaint.ProductId == query.ProductId && r.ColorId == query.ColorId);

            if (query.CustomerId.HasValue)
            {
                // A customer with no color collection colors gets no recipes from this fallback.
                recipes = recipes.Where(r => customerColorCollectionColors.Contains(r.Color.ColorId));
            }

            return recipes.ToList();
        }
    }
}
