/*
 * Removes the running brand output operation recorded for the command's Mix2WinBrandName from the
 * main database.
 */
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DeleteRunningBrandOutputOperationCommandHandler : 
        CommandHandler<MainDbContext, DeleteRunningBrandOutputOperationCommand>
    {
        public DeleteRunningBrandOutputOperationCommandHandler(IContextFactory<MainDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override void HandleInternal(DeleteRunningBrandOutputOperationCommand command, MainDbContext context)
        {
            // FirstOrDefault takes only the first match, so if several rows share the brand name,
            // one is removed per call; with no match the method returns without saving.
            var runningBrandOutputOperation =
                context.RunningBrandOutputOperations.FirstOrDefault(rboo => rboo.Mix2WinBrandName == command.Mix2WinBrandName);
            if (runningBrandOutputOperation == null) return;

            context.RunningBrandOutputOperations.Remove(runningBrandOutputOperation);
            context.SaveChanges();
        }
    }
}
