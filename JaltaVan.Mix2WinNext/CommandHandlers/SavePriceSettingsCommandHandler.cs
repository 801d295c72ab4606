/*
 * Copies CurrentValue and UserLevel from each incoming setting onto the price-settings row with
 * the same option name, then saves once.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SavePriceSettingsCommandHandler : CommandHandler<MainDbContext, SavePriceSettingsCommand>
    {
        public SavePriceSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SavePriceSettingsCommand command, MainDbContext context)
        {
            foreach (var setting in command.Settings)
            {
                // Rows are matched by option name alone and only the first match is changed.
                // Unknown names are ignored and not inserted.
                var priceSettingToSave =
                    context.CfgPriceSettings.FirstOrDefault(e => e.OptionName == setting.OptionName);
                if (priceSettingToSave != null)
                {
                    priceSettingToSave.CurrentValue = setting.CurrentValue;
                    priceSettingToSave.UserLevel = setting.UserLevel;
                }
            }

            // There is one save after the loop, so all matched rows are written in the same call,
            // even when the loop matched nothing.
            context.SaveChanges();
        }
    }
}
