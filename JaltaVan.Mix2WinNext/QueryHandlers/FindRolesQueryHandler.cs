/*
 * Returns every role of the main database as an untracked list; an empty table gives an empty
 * list.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class FindRolesQueryHandler : QueryHandler<MainDbContext, IList<Role>>
    {
        public FindRolesQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override IList<Role> HandleInternal(MainDbContext context)
        {
            return context.Roles.AsNoTracking().ToList();
        }
    }
}
