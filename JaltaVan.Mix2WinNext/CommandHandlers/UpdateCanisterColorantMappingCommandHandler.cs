/*
 * Stores a dispenser's canister-to-colorant mapping in the main database. Each incoming entry is
 * stamped with the command's dispenser id. It is then inserted when no row exists for that
 * dispenser and canister, or copied onto the existing row. All changes are saved together.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateCanisterColorantMappingCommandHandler : CommandHandler<MainDbContext, UpdateCanisterColorantMappingCommand>
    {
        public UpdateCanisterColorantMappingCommandHandler(IContextFactory<MainDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override void HandleInternal(UpdateCanisterColorantMappingCommand command, MainDbContext context)
        {
            foreach (var canisterColorant in command.CanisterColorants)
            {
                canisterColorant.DispenserId = command.DispenserID;
                var canisterColorantToSave = context.CfgCanisterColorants.FirstOrDefault(
                    cc => cc.DispenserId == command.DispenserID && cc.CanisterId == canisterColorant.CanisterId);
                if (canisterColorantToSave == null)
                {
                    context.CfgCanisterColorants.Add(canisterColorant);
                }
                else
                {
                    // SetValues copies the incoming entity's property values onto the tracked row,
                    // so the row stays tracked and is saved as an update.
                    context.Entry(canisterColorantToSave).CurrentValues.SetValues(canisterColorant);
                }
            }

            context.SaveChanges();
        }
    }
}
