/*
 * Does the same work as GetDispenserQueryAsyncContextHandler but blocks on ToList. It fetches all
 * dispenser rows untracked with their nested tinting system data and canister colorants, logs a
 * warning when there is more than one, and returns the first row or null.
 */
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Gets the dispenser object which contains the tinting systems and the canisters.
    /// </summary>
    public class GetDispenserQueryHandler : QueryHandler<MainDbContext, CfgDispenser>
    {
        private readonly ILogger _logger;

        public GetDispenserQueryHandler(IContextFactory<MainDbContext> maindbContextFactory, ILogger logger)
            :base(maindbContextFactory)
        {
            _logger = logger;
        }

        protected override CfgDispenser HandleInternal(MainDbContext context)
        {
            // Each Select inside Include reaches through the CfgTintingSystems collection, so
            // colorants, unit and shot size unit are loaded for every tinting system of every
            // dispenser in one query.
            var dispensers = context.CfgDispensers.AsNoTracking()
                .Include(c => c.CfgTintingSystems.Select(e => e.CfgColorants))
                .Include(c => c.CfgTintingSystems.Select(e => e.Unit))
                .Include(c => c.CfgTintingSystems.Select(e => e.Shotsize.Unit))
                .Include(d => d.CfgCanisterColorants)
                .ToList();

            if (dispensers.Count > 1)
            {
                _logger.Log(LogLevel.Warning, "Multiple Dispensers in the Database, this could lead to unexpected results.");
            }

            return dispensers.FirstOrDefault();
        }
    }
}
