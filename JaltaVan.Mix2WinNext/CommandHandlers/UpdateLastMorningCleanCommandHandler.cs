/*
 * Records a dispenser's LastMCDate and LastMCokay in the main database. The dispenser's
 * CfgDispenserMC row is created on first use, and the values from the command are then copied onto
 * it.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateLastMorningCleanCommandHandler : AsyncCommandHandler<MainDbContext, UpdateLastMorningCleanCommand>
    {
        public UpdateLastMorningCleanCommandHandler(IContextFactory<MainDbContext> mainDbFactory) : base(mainDbFactory)
        {
        }

        protected override async Task HandleInternalAsync(MainDbContext context, UpdateLastMorningCleanCommand command)
        {
            var dispenserMc = await context.CfgDispenserMCs.FirstOrDefaultAsync(mc => mc.DispenserId == command.DispenserID).ConfigureAwait(false);
            if (dispenserMc == null)
            {
                // DbSet.Add returns the entity it was given, now tracked as Added. The assignments
                // below therefore apply to the new row too, and the save inserts it instead of
                // updating.
                dispenserMc = context.CfgDispenserMCs.Add(new CfgDispenserMC { DispenserId = command.DispenserID });
            }

            // Both values come from command.DispenserMC; DispenserID is used only to find or
            // create the row.
            dispenserMc.LastMCDate = command.DispenserMC.LastMCDate;
            dispenserMc.LastMCokay = command.DispenserMC.LastMCokay;
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
