/*
 * Copies CurrentValue, UserLevel and the Valid flag from each incoming setting onto the
 * music-settings row with the same option name, then saves once.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveMusicSettingsCommandHandler : CommandHandler<MainDbContext, SaveMusicSettingsCommand>
    {
        public SaveMusicSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveMusicSettingsCommand command, MainDbContext context)
        {
            foreach (var setting in command.Settings)
            {
                // Only the first row with the option name is updated, and settings with no stored
                // row are skipped.
                var musicSettingToSave =
                    context.CfgMusicSettings.FirstOrDefault(e => e.OptionName == setting.OptionName);
                if (musicSettingToSave != null)
                {
                    musicSettingToSave.CurrentValue = setting.CurrentValue;
                    musicSettingToSave.UserLevel = setting.UserLevel;
                    // Unlike the general, layout, price and printer handlers, this one also
                    // overwrites Valid, so the command's flag replaces the stored one.
                    musicSettingToSave.Valid = setting.Valid;
                }
            }

            context.SaveChanges();
        }
    }
}
