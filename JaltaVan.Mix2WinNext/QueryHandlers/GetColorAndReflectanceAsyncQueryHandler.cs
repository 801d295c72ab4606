/*
 * Looks up one color by its id and returns it in a Maybe, with its reflectance links and each
 * link's reflectance loaded eagerly. The base class supplies a UserDbContext, which is cast to
 * BrandDbContext to reach the Colors set.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using CSharpFunctionalExtensions;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetColorAndReflectanceAsyncQueryHandler :
        AsyncContextQueryHandler<UserDbContext, GetColorWithReflectanceQuery, Maybe<Color>>
    {
        public GetColorAndReflectanceAsyncQueryHandler(IContextFactory<UserDbContext> contextFactory)
            : base(contextFactory)
        {
        }

        protected override async Task<Maybe<Color>> HandleInternalAsync(UserDbContext context, GetColorWithReflectanceQuery query)
        {
            // The Select inside Include loads every ColorReflectance row and the Reflectance it
            // points to, in the same query.
            Color color = await ((BrandDbContext) context).Colors.Include(c =>
                    c.ColorReflectances.Select(cr => cr.Reflectance))
                .Where(c => c.ColorId == query.ColorId).FirstOrDefaultAsync().ConfigureAwait(false);

            return color is not null
                ? Maybe<Color>.From(color)
                : Maybe<Color>.None;
        }
    }
}
