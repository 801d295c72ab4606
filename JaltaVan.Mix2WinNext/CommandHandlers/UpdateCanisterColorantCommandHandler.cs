/*
 * Copies the volume, limit, last-dispense and user-level values from a command onto the stored
 * canister colorant row. The row is identified by canister and dispenser.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateCanisterColorantCommandHandler : CommandHandler<MainDbContext, UpdateCanisterColorantCommand>
    {
        public UpdateCanisterColorantCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(UpdateCanisterColorantCommand command, MainDbContext context)
        {
            // The row is matched on both canister id and dispenser id. SingleOrDefault throws if
            // more than one row matches.
            CfgCanisterColorant canisterColorant = context.CfgCanisterColorants
                .SingleOrDefault(cc => cc.CanisterId == command.CanisterColorant.CanisterId && cc.DispenserId == command.DispenserID);

            // When no row matches, nothing is changed and nothing is saved.
            if (canisterColorant != null)
            {
                // Only these five values are copied. The row's key fields stay as they were.
                canisterColorant.ColorantVolume = command.CanisterColorant.ColorantVolume;
                canisterColorant.LastDispense = command.CanisterColorant.LastDispense;
                canisterColorant.MaxCanisterVolume = command.CanisterColorant.MaxCanisterVolume;
                canisterColorant.MinCanisterVolume = command.CanisterColorant.MinCanisterVolume;
                canisterColorant.UserLevel = command.CanisterColorant.UserLevel;

                context.SaveChanges();
            }
        }
    }
}
