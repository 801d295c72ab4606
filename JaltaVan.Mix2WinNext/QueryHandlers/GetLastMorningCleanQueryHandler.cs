/*
 * Asynchronously returns the CfgDispenserMCs row whose DispenserId equals the query's, or null
 * when the dispenser has none. The read is untracked and unordered, so if one dispenser has
 * several rows, the database decides which comes back.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Threading.Tasks;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetLastMorningCleanQueryHandler : AsyncContextQueryHandler<MainDbContext, GetLastMorningCleanQuery, CfgDispenserMC>
    {
        public GetLastMorningCleanQueryHandler(IContextFactory<MainDbContext> mainDbContext)
            : base(mainDbContext)
        {
        }

        protected override Task<CfgDispenserMC> HandleInternalAsync(MainDbContext context, GetLastMorningCleanQuery query)
        {
            return context.CfgDispenserMCs.AsNoTracking().FirstOrDefaultAsync(cc => cc.DispenserId == query.DispenserId);
        }
    }
}
