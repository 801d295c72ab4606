/*
 * Updates a batch of user levels in the main database. Each level in the command is matched by
 * UserLevelId, its values are copied onto the stored row, and one save commits the whole batch.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateUserLevelsCommandHandler : AsyncCommandHandler<MainDbContext, UpdateUserLevelsCommand>
    {
        public UpdateUserLevelsCommandHandler(IContextFactory<MainDbContext> mainDbFactory) : base(mainDbFactory)
        {
        }

        protected override async Task HandleInternalAsync(MainDbContext context, UpdateUserLevelsCommand command)
        {
            foreach (var userLevel in command.UserLevels)
            {
                // One query runs per level, each awaited before the next, since a DbContext does
                // not support concurrent async operations.
                var userLevelToSave = await context.UserLevels.SingleOrDefaultAsync(ul => ul.UserLevelId == userLevel.UserLevelId).ConfigureAwait(false);
                // Levels with no stored row are skipped; nothing new is inserted.
                if (userLevelToSave != null)
                {
                    context.Entry(userLevelToSave).CurrentValues.SetValues(userLevel);
                }
            }

            // The save runs even when the list is empty or nothing matched, and in that case it
            // writes nothing.
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
