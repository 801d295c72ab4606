/*
 * Returns the newest version record from the main database, or null when no record exists.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetApplicationVersionQueryHandler : AsyncContextQueryHandler<MainDbContext, VersionInfo>
    {
        public GetApplicationVersionQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Descending Date puts the latest record first, and rows with equal dates have no further
        /// ordering.
        /// </summary>
        protected override Task<VersionInfo> HandleInternalAsync(MainDbContext context) => context.VersionInfoes.OrderByDescending(vi => vi.Date).FirstOrDefaultAsync();
    }
}
