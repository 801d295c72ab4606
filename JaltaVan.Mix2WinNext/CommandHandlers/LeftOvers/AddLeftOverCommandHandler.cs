using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.LeftOvers
{
    /// <summary>
    /// Handles the adding of a left over to the database.
    /// </summary>
    public class AddLeftOverCommandHandler : AsyncCommandHandler<UserDbContext, AddLeftOverCommand>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddLeftOverCommandHandler" /> class.
        /// </summary>
        /// <param name="dbContextFactory">The database context factory instance.</param>
        public AddLeftOverCommandHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Handles the request to execute a command asynchronously.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="command">The add left over command.</param>
        /// <returns>the <see cref="Task"/> that asynchronously executes the command.</returns>
        protected override async Task HandleInternalAsync(UserDbContext context, AddLeftOverCommand command)
        {
            // Set explicitly rather than relying on the factory's setting, so SaveChangesAsync
            // runs change detection on whatever the context tracks.
            context.Configuration.AutoDetectChangesEnabled = true;

            // Delivery must not be null, or this throws before anything is added or saved.
            // LeftOverId is left unset here.
            var leftOver = new Entities.User.LeftOver
            {
                DeliveryId = command.Delivery.DeliveryId,
                Amount = command.AmountLeft
            };

            context.LeftOvers.Add(leftOver);
            // Nothing after this await depends on the caller's synchronization context.
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
