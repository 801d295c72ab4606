/*
 * Returns the first CfgSpectro row from the main database, with no ordering applied, using a
 * context the QueryHandler base creates through the factory; the result is null when the table is
 * empty.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindActiveSpectroQueryHandler : QueryHandler<MainDbContext, CfgSpectro>
    {
        public FindActiveSpectroQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override CfgSpectro HandleInternal(MainDbContext context)
        {
            return context.CfgSpectroes.FirstOrDefault();
        }
    }
}
