/*
 * Reads every color settings row from the main database without change tracking and returns them
 * as a list; the base class opens the context and passes it in.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetColorSettingsQueryHandler : QueryHandler<MainDbContext, IList<CfgColor>>
    {
        public GetColorSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override IList<CfgColor> HandleInternal(MainDbContext context)
        {
            return context.CfgColors.AsNoTracking().ToList();
        }
    }
}
