/*
 * Handles AddRecoverableCommand against the user database. The base class supplies a UserDbContext
 * from the factory. HandleInternalAsync inserts one Recoverable row per command, linking it to the
 * delivery's id and storing the number of cans.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.Recoverables
{
    /// <summary>
	/// Handles the registration of the recoverable cans of a delivery in the database.
	/// </summary>
    public class AddRecoverableCommandHandler : AsyncCommandHandler<UserDbContext, AddRecoverableCommand>
    {
        public AddRecoverableCommandHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, AddRecoverableCommand command)
        {
            // Change detection is switched on for this context so that SaveChangesAsync picks up
            // the added entity.
            context.Configuration.AutoDetectChangesEnabled = true;
            context.Recoverables.Add(new Entities.User.Recoverable
            {
                DeliveryId = command.Delivery.DeliveryId,
                Amount = command.NumberOfCans
            });
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
