/*
 * Asynchronously fetches the comment stored in the user database for one colour collection colour,
 * eagerly loading its ColorCollectionColor, and yields null when no comment has the query's id.
 * ConfigureAwait(false) lets the continuation resume without returning to the caller's
 * synchronisation context.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    internal class GetColorCollectionColorCommentAsyncQueryHandler : AsyncContextQueryHandler<UserDbContext, GetColorCollectionColorCommentQuery, ColorCollectionColorComment>
    {
        public GetColorCollectionColorCommentAsyncQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override async Task<ColorCollectionColorComment> HandleInternalAsync(UserDbContext context, GetColorCollectionColorCommentQuery query)
        {
            return await context.ColorCollectionColorComments.Include(cccc => cccc.ColorCollectionColor).FirstOrDefaultAsync(cccc => cccc.ColorCollectionColorId == query.ColorCollectionColorId).ConfigureAwait(false);
        }
    }
}
