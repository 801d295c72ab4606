/*
 * Returns every user level from the main database as a list, read asynchronously.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindUserLevelsQueryHandler : AsyncContextQueryHandler<MainDbContext, List<UserLevel>>
    {
        public FindUserLevelsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// With AsNoTracking the context does not track these entities, so changes made to them are
        /// not saved through it.
        /// </summary>
        protected override Task<List<UserLevel>> HandleInternalAsync(MainDbContext context) => context.UserLevels.AsNoTracking().ToListAsync();
    }
}
