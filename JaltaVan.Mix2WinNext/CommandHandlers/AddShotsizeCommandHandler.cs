/*
 * Adds the shot size carried by the command to the user database and saves it asynchronously.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class AddShotsizeCommandHandler : AsyncCommandHandler<UserDbContext, AddShotsizeCommand>
    {
        public AddShotsizeCommandHandler(IContextFactory<UserDbContext> dbContextFactory) : 
            base(dbContextFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, AddShotsizeCommand command)
        {
            context.Shotsizes.Add(command.Shotsize);
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context; the base class disposes the context after this task ends.
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
