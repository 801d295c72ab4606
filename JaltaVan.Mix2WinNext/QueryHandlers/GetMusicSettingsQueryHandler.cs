/*
 * Returns all music settings from the main database, first inserting a default for the
 * MUSICUSEMIX2WINONLINEV2 option if that row is missing. This makes the read also a write on first
 * use. The returned list always includes that option, because it is reloaded after saving.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class GetMusicSettingsQueryHandler : QueryHandler<MainDbContext, IList<CfgMusicSetting>>
    {
        public GetMusicSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override IList<CfgMusicSetting> HandleInternal(MainDbContext context)
        {
            var mix2WinMusicSetting = context.CfgMusicSettings.AsNoTracking().FirstOrDefault(e => e.OptionName == Settings.MUSICUSEMIX2WINONLINEV2);
            if (mix2WinMusicSetting == null)
            {
                // The new row defaults to "No", and SaveChanges commits it before the list is
                // read. Without the save, the final query would not include it.
                context.CfgMusicSettings.Add(new CfgMusicSetting() { OptionName = Settings.MUSICUSEMIX2WINONLINEV2, CurrentValue = "No", InputData = "Yes/No", InputType = "Check", UserLevel = 100, DataType = "Boolean", Valid = true });
                context.SaveChanges();
            }

            return context.CfgMusicSettings.AsNoTracking().ToList();
        }
    }
}
