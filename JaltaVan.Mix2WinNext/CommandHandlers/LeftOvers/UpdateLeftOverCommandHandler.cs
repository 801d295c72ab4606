using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Data.Entity;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.LeftOvers
{
    /// <summary>
    /// Handles the update of a left over in the database.
    /// </summary>
    public class UpdateLeftOverCommandHandler : AsyncCommandHandler<UserDbContext, UpdateLeftOverCommand>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateLeftOverCommandHandler" /> class.
        /// </summary>
        /// <param name="userDbFactory">The database context factory instance.</param>
        public UpdateLeftOverCommandHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        /// <summary>
        /// Handles the request to execute a command asynchronously.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="command">The update left over command.</param>
        /// <returns>the <see cref="Task"/> that asynchronously executes the command.</returns>
        protected override async Task HandleInternalAsync(UserDbContext context, UpdateLeftOverCommand command)
        {
            // The entity is modified in place after loading, so automatic change detection is what
            // lets SaveChangesAsync see the new Amount.
            context.Configuration.AutoDetectChangesEnabled = true;

            // SingleOrDefaultAsync throws InvalidOperationException if more than one row matches
            // the id.
            var leftOvers = await context.LeftOvers.SingleOrDefaultAsync(c => c.LeftOverId == command.LeftOver.LeftOverId).ConfigureAwait(false);

            // An unknown id is ignored silently and nothing is saved.
            if (leftOvers != null)
            {
                // Amount is replaced by the new value, not increased or decreased by it.
                leftOvers.Amount = command.AmountLeftOver;
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
