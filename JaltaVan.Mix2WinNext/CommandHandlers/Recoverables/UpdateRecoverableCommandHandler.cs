using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Data.Entity;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.Recoverables
{
    /// <summary>
	/// Handles the update of the number of cans of a recoverable in the database.
	/// </summary>
    public class UpdateRecoverableCommandHandler : AsyncCommandHandler<UserDbContext, UpdateRecoverableCommand>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateRecoverableCommandHandler" /> class.
        /// </summary>
        /// <param name="userDbFactory">The database context factory instance.</param>
        public UpdateRecoverableCommandHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        /// <summary>
        /// Handles the request to execute a command asynchronously.
        /// </summary>
        /// <param name="context">
        /// The database context.
        /// </param>
        /// <param name="command">
        /// The Update Recoverable command.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/> that asynchronously executes the command.
        /// </returns>
        protected override async Task HandleInternalAsync(UserDbContext context, UpdateRecoverableCommand command)
        {
            // The loaded entity is changed in place, so automatic change detection is needed for
            // SaveChangesAsync to write the new Amount.
            context.Configuration.AutoDetectChangesEnabled = true;

            // SingleOrDefaultAsync throws InvalidOperationException if more than one recoverable
            // has this id.
            Entities.User.Recoverable recoverable = await context.Recoverables
                .SingleOrDefaultAsync(c => c.Id == command.Recoverable.Id).ConfigureAwait(false);

			// A missing recoverable is ignored without error, and nothing is saved.
			if (recoverable != null)
			{
				// NumberOfCans overwrites the stored amount as an absolute count, so a value of 3
				// stores 3 whatever the previous amount was.
				recoverable.Amount = command.NumberOfCans;
				await context.SaveChangesAsync().ConfigureAwait(false);
			}
		}
    }
}
