/*
 * Inserts or updates the running brand output operation keyed by Mix2WinBrandName. A new brand
 * adds the command's own object as the row, and an existing one gets only ReadyToBeApplied, Type
 * and ReplacingInProgress from the command.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveRunningBrandOutputOperationCommandHandler :
        CommandHandler<MainDbContext, SaveRunningBrandOutputOperationCommand>
    {
        public SaveRunningBrandOutputOperationCommandHandler(IContextFactory<MainDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override void HandleInternal(SaveRunningBrandOutputOperationCommand command, MainDbContext context)
        {
            // Only the first row with this brand name is used.
            var brandToSave =
                context.RunningBrandOutputOperations.FirstOrDefault(
                    rboo => rboo.Mix2WinBrandName == command.Operation.Mix2WinBrandName);

            if (brandToSave == null)
            {
                // The command's object itself is added, so every field it carries is inserted. The
                // three assignments below then copy its values onto itself and change nothing.
                brandToSave = command.Operation;
                context.RunningBrandOutputOperations.Add(brandToSave);
            }

            // For an existing row only these three fields change, and all other stored fields are
            // kept.
            brandToSave.ReadyToBeApplied = command.Operation.ReadyToBeApplied;
            brandToSave.Type = command.Operation.Type;
            brandToSave.ReplacingInProgress = command.Operation.ReplacingInProgress;

            context.SaveChanges();
        }
    }
}
