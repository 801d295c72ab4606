/*
 * Returns every user from the main database asynchronously, each with its Role loaded.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindUsersQueryHandler : AsyncContextQueryHandler<MainDbContext, List<User>>
    {
        public FindUsersQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Include fetches Role in the same query, and without AsNoTracking the users stay tracked
        /// by the context.
        /// </summary>
        protected override Task<List<User>> HandleInternalAsync(MainDbContext context) => context.Users.Include(e => e.Role).ToListAsync();
    }
}
