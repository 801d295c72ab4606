/*
 * Updates the default dispenser options from the command's settings. Each setting is matched by
 * OptionName to the first DefaultDispenserOptions row, whose CurrentValue and UserLevel are
 * overwritten. Settings without a match are dropped silently, and a single SaveChanges commits all
 * the updates together.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SaveDefaultDispenserSettingsCommandHandler : CommandHandler<MainDbContext, SaveDefaultDispenserSettingsCommand>
    {
        public SaveDefaultDispenserSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveDefaultDispenserSettingsCommand command, MainDbContext context)
        {
			foreach (var setting in command.Settings)
			{
				var defaultDispenserSetting = context.DefaultDispenserOptions.FirstOrDefault(e => e.OptionName == setting.OptionName);

				if (defaultDispenserSetting != null)
				{
					defaultDispenserSetting.CurrentValue = setting.CurrentValue;
                    defaultDispenserSetting.UserLevel = setting.UserLevel;
				}
			}

			context.SaveChanges();
        }
    }
}
