/*
 * Fetches the comment attached to one color collection color, with its ColorCollectionColor
 * navigation loaded.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Data.Entity;
using System.Linq;
using CSharpFunctionalExtensions;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetColorCollectionColorCommentQueryHandler : QueryHandler<UserDbContext, GetColorCollectionColorCommentQuery, ColorCollectionColorComment>
    {
        public GetColorCollectionColorCommentQueryHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Matches on ColorCollectionColorId only and returns null when no comment exists. No
        /// ordering is applied, so if several comments share the id, the database decides which one
        /// comes back.
        /// </summary>
        protected override ColorCollectionColorComment HandleInternal(UserDbContext context, GetColorCollectionColorCommentQuery query)
        {
            return context.ColorCollectionColorComments
               .Include(cccc => cccc.ColorCollectionColor)
               .FirstOrDefault(cccc => cccc.ColorCollectionColorId == query.ColorCollectionColorId);
        }
    }
}
