/*
 * Detaches the canister colorants and tinting systems linked to one dispenser in the main
 * database, leaving the dispenser row in place.
 */
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DeleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler : 
        CommandHandler<MainDbContext, DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand>
    {
        public DeleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory) : 
            base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand command, MainDbContext context)
        {
            // Both collections are eager-loaded with Include so that Clear works on their full
            // contents; SingleOrDefault throws if more than one dispenser shares the id.
            var cfgDispenser =
                context.CfgDispensers.Include(d => d.CfgCanisterColorants)
                    .Include(d => d.CfgTintingSystems)
                    .SingleOrDefault(d => d.DispenserId == command.DispenserID);

            // An unknown dispenser id is ignored, and nothing is saved.
            if (cfgDispenser != null)
            {
                cfgDispenser.CfgTintingSystems.Clear();
                cfgDispenser.CfgCanisterColorants.Clear();
                context.SaveChanges();
            }
        }
    }
}
