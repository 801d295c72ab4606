/*
 * Writes option values for the first spectro row returned by CfgSpectroes. Its options are loaded
 * into memory once, and each incoming setting for that spectro updates the option with the same
 * name.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveSpectroSettingsCommandHandler : CommandHandler<MainDbContext, SaveSpectroSettingsCommand>
    {
        public SaveSpectroSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveSpectroSettingsCommand command, MainDbContext context)
        {
            // The first row is treated as the active spectro. With no spectro rows, nothing is
            // changed and no save happens.
            var activeSpectro = context.CfgSpectroes.FirstOrDefault();

            if (activeSpectro != null)
            {
                // All options of the active spectro are loaded once with ToList, so the matching
                // below runs in memory and not as one query per setting.
                var spectroOptions =
                    context.CfgSpectroOptions.Where(e => e.SpectroId == activeSpectro.SpectroId).ToList();

                // Settings that belong to any other spectro id are dropped here and never applied.
                foreach (var setting in command.Settings.Where(s => s.SpectroId == activeSpectro.SpectroId).ToList())
                {
                    var spectroSetting =
                        spectroOptions.FirstOrDefault(
                            e =>
                                e.OptionName == setting.OptionName && e.SpectroId == activeSpectro.SpectroId);

                    // A setting with no stored option of that name is skipped, and no option row
                    // is added.
                    if (spectroSetting != null)
                    {
                        spectroSetting.CurrentValue = setting.CurrentValue;
                        spectroSetting.UserLevel = setting.UserLevel;
                    }
                }

                context.SaveChanges();
            }
        }
    }
}
