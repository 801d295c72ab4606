/*
 * Returns the options of the dispenser that is read first from the main database, or an empty list
 * when no dispenser row exists, so callers never get null.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetDispenserOptionsQueryHandler : AsyncContextQueryHandler<MainDbContext, List<CfgDispenserOption>>
    {
        public GetDispenserOptionsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override async Task<List<CfgDispenserOption>> HandleInternalAsync(MainDbContext context)
        {
            // FirstOrDefaultAsync is called without an ordering, so when there are several
            // dispenser rows the database decides which one is used.
            var activeDispenser = await context.CfgDispensers.FirstOrDefaultAsync().ConfigureAwait(false);

            return activeDispenser is null
                ? new List<CfgDispenserOption>()
                : await context.CfgDispenserOptions
                               .AsNoTracking()
                               .Where(e => e.DispenserId == activeDispenser.DispenserId).ToListAsync().ConfigureAwait(false);
        }
    }
}
