/*
 * Asynchronously loads every dispenser from the main database without tracking. Each comes with
 * its tinting systems (their colorants, unit, and shot size with its unit) and its canister
 * colorants. The handler returns the first dispenser, or null when the table is empty, and logs a
 * warning through the injected logger when there is more than one row.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetDispenserQueryAsyncContextHandler : AsyncContextQueryHandler<MainDbContext, CfgDispenser>
    {
        private readonly ILogger _logger;

        public GetDispenserQueryAsyncContextHandler(IContextFactory<MainDbContext> maindbContextFactory, ILogger logger)
            : base(maindbContextFactory)
        {
            _logger = logger;
        }

        protected override async Task<CfgDispenser> HandleInternalAsync(MainDbContext context)
        {
            var dispensers = await context.CfgDispensers.AsNoTracking()
                .Include(c => c.CfgTintingSystems.Select(e => e.CfgColorants))
                .Include(c => c.CfgTintingSystems.Select(e => e.Unit))
                .Include(c => c.CfgTintingSystems.Select(e => e.Shotsize.Unit))
                .Include(d => d.CfgCanisterColorants)
                .ToListAsync().ConfigureAwait(false);

            // The warning is the only effect of extra rows; the first dispenser in the loaded list
            // is still returned.
            if (dispensers.Count > 1)
            {
                _logger.Log(LogLevel.Warning, "Multiple Dispensers in the Database, this could lead to unexpected results.");
            }

            return dispensers.FirstOrDefault();
        }
    }
}
