/*
 * Updates existing color options from the command. Each setting is matched to the first CfgColors
 * row with the same OptionName, and that row receives its CurrentValue and UserLevel. Unmatched
 * settings are ignored and no rows are added. One save at the end stores all the changes.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SaveColorSettingsCommandHandler : CommandHandler<MainDbContext, SaveColorSettingsCommand>
    {
        public SaveColorSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveColorSettingsCommand command, MainDbContext context)
        {
			foreach (var setting in command.Settings)
			{
				var colorSetting = context.CfgColors.FirstOrDefault(e => e.OptionName == setting.OptionName);

				if (colorSetting != null)
				{
					colorSetting.CurrentValue = setting.CurrentValue;
                    colorSetting.UserLevel = setting.UserLevel;
				}
			}

			context.SaveChanges();
        }
    }
}
