/*
 * Copies CurrentValue and UserLevel from each incoming printer setting onto the stored row with
 * the same option name, then saves once.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SavePrinterSettingsQueryHandler : CommandHandler<MainDbContext, SavePrinterSettingsCommand>
    {
        public SavePrinterSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SavePrinterSettingsCommand command, MainDbContext context)
        {
            foreach (var setting in command.Settings)
            {
                // Only the first row with the option name is updated. A setting whose name has no
                // stored row is skipped, so no printer settings are created here.
                var printerSettingToSave =
                    context.CfgPrinterSettings.FirstOrDefault(e => e.OptionName == setting.OptionName);
                if (printerSettingToSave != null)
                {
                    printerSettingToSave.CurrentValue = setting.CurrentValue;
                    printerSettingToSave.UserLevel = setting.UserLevel;
                }
            }

            // There is one save after the loop, so every matched update goes out in the same call.
            context.SaveChanges();
        }
    }
}
