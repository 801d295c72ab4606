using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.CommandHandlers.LeftOvers
{
    /// <summary>
    /// Handles the deletion of a left over from the database.
    /// </summary>
    public class DeleteLeftOverCommandHandler : AsyncCommandHandler<UserDbContext, DeleteLeftOverCommand>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteLeftOverCommandHandler" /> class.
        /// </summary>
        /// <param name="userDbFactory">The database context factory instance.</param>
        public DeleteLeftOverCommandHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        /// <summary>
        /// Handles the request to execute a command asynchronously.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="command">The delete left over command.</param>
        /// <returns>the <see cref="Task"/> that asynchronously executes the command.</returns>
        protected override async Task HandleInternalAsync(UserDbContext context, DeleteLeftOverCommand command)
        {
            // Change detection is enabled explicitly so the removals are picked up by
            // SaveChangesAsync.
            context.Configuration.AutoDetectChangesEnabled = true;

            // Matches on DeliveryId, not LeftOverId, so every left over of that delivery is
            // deleted, not only the one passed in.
            var leftOvers = await context.LeftOvers.Where(c => c.DeliveryId == command.LeftOver.DeliveryId).ToListAsync().ConfigureAwait(false);

            // When none exist there is nothing to save, and the command completes without error.
            if (leftOvers.Any())
            {
                // RemoveRange marks all rows in one call instead of detecting changes per entity.
                context.LeftOvers.RemoveRange(leftOvers);
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
