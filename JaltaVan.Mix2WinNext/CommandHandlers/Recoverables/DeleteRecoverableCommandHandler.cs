/*
 * Handles DeleteRecoverableCommand against the user database. It looks the recoverable up again by
 * id in a context supplied by the base class, then removes the row and saves.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Data.Entity;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.Recoverables
{
    /// <summary>
	/// Handles the removal of a recoverable from the database.
	/// </summary>
    public class DeleteRecoverableCommandHandler : AsyncCommandHandler<UserDbContext, DeleteRecoverableCommand>
    {
        public DeleteRecoverableCommandHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, DeleteRecoverableCommand command)
        {
            context.Configuration.AutoDetectChangesEnabled = true;
            // SingleOrDefaultAsync throws if more than one row has this id. When no row has it,
            // the result is null, so nothing is deleted or saved and no error is raised.
            var recoverable = await context.Recoverables.SingleOrDefaultAsync(c => c.Id == command.Recoverable.Id).ConfigureAwait(false);
            if (recoverable != null)
            {
                context.Recoverables.Remove(recoverable);
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
