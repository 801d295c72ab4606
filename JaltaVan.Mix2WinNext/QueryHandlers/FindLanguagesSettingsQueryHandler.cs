using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Main;
using System.Data.Entity;
using System.Linq;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// QueryHandler to find languages settings.
    /// </summary>
    public class FindLanguagesSettingsQueryHandler :
        AsyncContextQueryHandler<MainDbContext, List<Language>>
    {
        /// <summary>
        /// The factory goes to the base class, which supplies the MainDbContext used by
        /// HandleInternalAsync. The query returns every Language sorted by Name, and languages with
        /// equal names come back in no fixed order.
        /// </summary>
        public FindLanguagesSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            :
            base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Handles the query.
        /// </summary>
        /// <param name="context">My database context.</param>
        /// <returns>A list of found languages settings.</returns>
        protected override Task<List<Language>> HandleInternalAsync(MainDbContext context)
        {
            // Get all Languages
            return context.Languages.OrderBy(e => e.Name).ToListAsync();
        }
    }
}
