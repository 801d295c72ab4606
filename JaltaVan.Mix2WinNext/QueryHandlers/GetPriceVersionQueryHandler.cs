/*
 * Asynchronously returns the price version with the highest id in the main database, or null when
 * none is stored.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Gets the version of the prices last imported.
    /// </summary>
    public class GetPriceVersionQueryHandler : AsyncContextQueryHandler<MainDbContext, PriceVersion>
    {
        public GetPriceVersionQueryHandler(IContextFactory<MainDbContext> contextFactory) : base(contextFactory)
        {
        }

        protected override Task<PriceVersion> HandleInternalAsync(MainDbContext context)
        {
            // Ordering is by PriceVersionId, not by any date. The task is returned without await
            // and completes when the query does.
            return context.PriceVersions.AsNoTracking().OrderByDescending(pv => pv.PriceVersionId).FirstOrDefaultAsync();
        }
    }
}
