/*
 * Copies CurrentValue and UserLevel from each incoming setting onto the layout-settings row with
 * the same option name, then saves once.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveLayoutSettingsCommandHandler : CommandHandler<MainDbContext, SaveLayoutSettingsCommand>
    {
        public SaveLayoutSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveLayoutSettingsCommand command, MainDbContext context)
        {
            foreach (var setting in command.Settings)
            {
                // Only the first row with the option name is updated. Names that have no stored
                // row are skipped, so this handler never adds layout settings.
                var layoutSettingToSave =
                    context.CfgLayoutSettings.FirstOrDefault(e => e.OptionName == setting.OptionName);
                if (layoutSettingToSave != null)
                {
                    layoutSettingToSave.CurrentValue = setting.CurrentValue;
                    layoutSettingToSave.UserLevel = setting.UserLevel;
                }
            }

            // There is one save after the loop, so every update from the command is written in the
            // same call.
            context.SaveChanges();
        }
    }
}
