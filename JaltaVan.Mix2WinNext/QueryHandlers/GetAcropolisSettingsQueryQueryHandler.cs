/*
 * Reads all Acropolis configuration rows from the main database in one query and returns them as a
 * list, which is empty when the table has none.
 */
using System.Collections.Generic;
using System.Linq;

using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetAcropolisSettingsQueryQueryHandler : QueryHandler<MainDbContext, IList<CfgAcropolis>>
    {
        public GetAcropolisSettingsQueryQueryHandler(IContextFactory<MainDbContext> mainDbContext)
            : base(mainDbContext)
        {
        }

        protected override IList<CfgAcropolis> HandleInternal(MainDbContext context)
        {
            // AsNoTracking leaves the rows detached, so edits to them are not saved through this
            // context.
            List<CfgAcropolis> acropolisSettings = context.CfgAcropolis.AsNoTracking().ToList();
            return acropolisSettings;
        }
    }
}
