/*
 * Returns every printer setting row of the main database as an untracked list.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class GetPrinterSettingsQueryHandler : QueryHandler<MainDbContext, IList<CfgPrinterSetting>>
    {
        public GetPrinterSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// AsNoTracking means the context does not watch these entities; an empty table gives an
        /// empty list, not null.
        /// </summary>
        protected override IList<CfgPrinterSetting> HandleInternal(MainDbContext context)
        {
            return context.CfgPrinterSettings.AsNoTracking().ToList();
        }
    }
}
