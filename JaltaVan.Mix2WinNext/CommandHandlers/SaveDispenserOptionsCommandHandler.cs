/*
 * Writes option values for the first dispenser row returned by CfgDispensers. Each incoming
 * setting is matched by option name and that dispenser's id, and its CurrentValue and UserLevel
 * are copied over.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveDispenserOptionsCommandHandler : CommandHandler<MainDbContext, SaveDispenserOptionsCommand>
    {
        public SaveDispenserOptionsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveDispenserOptionsCommand command, MainDbContext context)
        {
            // The first row is treated as the active dispenser. If there are no dispenser rows,
            // nothing is changed and SaveChanges is not called.
            var activeDispenser = context.CfgDispensers.FirstOrDefault();
            if (activeDispenser != null)
            {
                foreach (var setting in command.Settings)
                {
                    var dispenserToSave =
                        context.CfgDispenserOptions.FirstOrDefault(
                            e => e.OptionName == setting.OptionName && e.DispenserId == activeDispenser.DispenserId);
                    // A setting with no stored option for this dispenser is skipped, and no row is
                    // created for it.
                    if (dispenserToSave != null)
                    {
                        dispenserToSave.CurrentValue = setting.CurrentValue;
                        dispenserToSave.UserLevel = setting.UserLevel;
                    }
                }

                context.SaveChanges();
            }
        }
    }
}
