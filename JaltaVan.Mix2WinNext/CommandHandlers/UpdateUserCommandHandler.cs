/*
 * Overwrites a stored user in the main database with the values of the user object in the command,
 * matched by UserId.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateUserCommandHandler : AsyncCommandHandler<MainDbContext, UpdateUserCommand>
    {
        public UpdateUserCommandHandler(IContextFactory<MainDbContext> mainDbFactory) : base(mainDbFactory)
        {
        }

        protected override async Task HandleInternalAsync(MainDbContext context, UpdateUserCommand command)
        {
            // SingleOrDefaultAsync throws if more than one user has the id, and yields null when
            // none does.
            var user = await context.Users.SingleOrDefaultAsync(c => c.UserId == command.User.UserId).ConfigureAwait(false);
            // A user that is not found is skipped, with no save and no error.
            if (user != null)
            {
                // SetValues copies the same-named scalar properties onto the tracked user.
                context.Entry(user).CurrentValues.SetValues(command.User);
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
