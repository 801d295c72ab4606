/*
 * Copies CurrentValue and UserLevel from each incoming setting onto the general-settings row with
 * the same option name, then saves once.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveGeneralSettingsCommandHandler : CommandHandler<MainDbContext, SaveGeneralSettingsCommand>
    {
        public SaveGeneralSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveGeneralSettingsCommand command, MainDbContext context)
        {
            foreach (var setting in command.Settings)
            {
                // If several rows share an option name, only the first one found is updated. A
                // setting with no stored row is ignored and not inserted.
                var generalSettingToSave =
                    context.CfgGeneralSettings.FirstOrDefault(e => e.OptionName == setting.OptionName);
                if (generalSettingToSave != null)
                {
                    generalSettingToSave.CurrentValue = setting.CurrentValue;
                    generalSettingToSave.UserLevel = setting.UserLevel;
                }
            }

            // This runs even when nothing matched or the command held no settings, so all matched
            // rows are written in the same save.
            context.SaveChanges();
        }
    }
}
