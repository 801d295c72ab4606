/*
 * Saves default spectro options by updating every stored default option whose option name and
 * spectro id match an incoming setting. Each match gets the setting's CurrentValue and UserLevel,
 * and rows named "Spectro Model" also get its Valid flag. If the command holds a valid "Spectro
 * Model" setting, Valid is first cleared on every stored row of that name. All edits are then
 * saved with a single SaveChanges.
 */
namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using System.Linq;

    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveDefaultSpectroSettingsCommandHandler :
        CommandHandler<MainDbContext, SaveDefaultSpectroSettingsCommand>
    {
        public SaveDefaultSpectroSettingsCommandHandler(
            IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveDefaultSpectroSettingsCommand command, MainDbContext context)
        {
            // The clearing has to run before the copy pass, or it would wipe the flags just
            // copied. Example: stored A is valid and B is not, and the command marks B valid; both
            // are cleared, then B is set valid, so only B stays valid. With no valid "Spectro
            // Model" in the command, stored flags change only where a matching setting overwrites
            // them.
            if (command.Settings.Where(s => s.OptionName == "Spectro Model" && s.Valid).Any())
            {
                foreach (var spectroSetting in context.DefaultSpectroOptions.Where(e => e.OptionName == "Spectro Model"))
                {
                    if (spectroSetting != null)
                    {
                        spectroSetting.Valid = false;
                    }
                }
            }

            foreach (var setting in command.Settings)
            {
                // Every row that matches is updated, not just the first one, and a setting with no
                // match adds nothing.
                foreach (
                    var spectroSetting in
                        context.DefaultSpectroOptions.Where(
                            e => e.OptionName == setting.OptionName && e.SpectroId == setting.SpectroId))
                {
                    if (spectroSetting != null)
                    {
                        spectroSetting.CurrentValue = setting.CurrentValue;
                        spectroSetting.UserLevel = setting.UserLevel;
                        if (spectroSetting.OptionName == "Spectro Model")
                        {
                            spectroSetting.Valid = setting.Valid;
                        }
                    }
                }
            }

            context.SaveChanges();
        }
    }
}
