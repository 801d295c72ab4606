/*
 * Loads all menu configuration rows from the main database as an untracked list. It applies no
 * filter or ordering, and an empty table yields an empty list.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetMenuSettingsQueryHandler : QueryHandler<MainDbContext, IList<CfgMenu>>
    {
        public GetMenuSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override IList<CfgMenu> HandleInternal(MainDbContext context)
        {
            return context.CfgMenus.AsNoTracking().ToList();
        }
    }
}
