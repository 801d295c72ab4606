/*
 * Updates existing Acropolis options from the command's settings. Each setting is matched to the
 * first CfgAcropolis row with the same OptionName, and that row receives its CurrentValue and
 * UserLevel. Settings with no matching row are skipped, no rows are created, and all changes are
 * saved together.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SaveAcropolisSettingsCommandHandler : CommandHandler<MainDbContext, SaveAcropolisSettingsCommand>
    {
        public SaveAcropolisSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveAcropolisSettingsCommand command, MainDbContext context)
        {
			foreach (var setting in command.Settings)
			{
				var acropolisSetting = context.CfgAcropolis.FirstOrDefault(e => e.OptionName == setting.OptionName);

				if (acropolisSetting != null)
				{
					acropolisSetting.CurrentValue = setting.CurrentValue;
                    acropolisSetting.UserLevel = setting.UserLevel;
				}
			}

			context.SaveChanges();
        }
    }
}
