/*
 * Returns the first general setting in the main database whose OptionName equals the query's
 * Setting, or null when no row has that name. The row is read without change tracking, and with no
 * ordering, so duplicate names leave the choice to the database.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetGeneralSettingQueryHandler : QueryHandler<MainDbContext, GetGeneralSettingQuery, CfgGeneralSetting>
    {
        public GetGeneralSettingQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override CfgGeneralSetting HandleInternal(MainDbContext context, GetGeneralSettingQuery query)
        {
            return context.CfgGeneralSettings.AsNoTracking().FirstOrDefault(gs => gs.OptionName == query.Setting);
        }
    }
}
