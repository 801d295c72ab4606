/*
 * Looks up one tinting system by id in the main database and returns its shot size with the unit
 * loaded. The result is null when no tinting system has that id.
 */
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Finds the shot size of a tinting system.
    /// </summary>
    public class FindShotsizeQueryHandler : QueryHandler<MainDbContext, FindShotsizeQuery, Shotsize>
    {
        public FindShotsizeQueryHandler(IContextFactory<MainDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override Shotsize HandleInternal(MainDbContext context, FindShotsizeQuery query)
        {
            // Include is placed after Select so that it applies to the projected shot size. An
            // Include before the Select would be dropped by the projection.
            return context.CfgTintingSystems.AsNoTracking()
                .Where(ts => ts.TintingSystemId == query.TintingSystemId)
                .Select(ts => ts.Shotsize)
                .Include(s => s.Unit)
                .FirstOrDefault();
        }
    }
}
