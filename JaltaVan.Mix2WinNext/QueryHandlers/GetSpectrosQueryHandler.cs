/*
 * Returns every spectro configuration row in the main database as an untracked list, with the
 * query left to run asynchronously.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetSpectrosQueryHandler : AsyncContextQueryHandler<MainDbContext, List<CfgSpectro>>
    {
        public GetSpectrosQueryHandler(IContextFactory<MainDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        /// <summary>
        /// The task is returned without await. The base class receives it while the context it
        /// supplied is still in use.
        /// </summary>
        protected override Task<List<CfgSpectro>> HandleInternalAsync(MainDbContext context)
        {
            return context.CfgSpectroes
                .AsNoTracking()
                .ToListAsync();
        }
    }
}
