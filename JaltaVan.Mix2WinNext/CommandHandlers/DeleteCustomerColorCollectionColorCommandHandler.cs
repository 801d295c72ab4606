/*
 * Deletes one customer color collection color, matched by ColorCollectionColorId, from the user
 * database asynchronously.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DeleteCustomerColorCollectionColorCommandHandler : AsyncCommandHandler<UserDbContext, DeleteCustomerColorCollectionColorCommand>
    {
        public DeleteCustomerColorCollectionColorCommandHandler(IContextFactory<UserDbContext> contextFactory) : base(contextFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, DeleteCustomerColorCollectionColorCommand command)
        {
            // SingleOrDefaultAsync returns null when no row matches and throws when more than one
            // does, so the id is expected to be unique.
            var customerColorCollectionColors = await context.CustomerColorCollectionColors
                .SingleOrDefaultAsync(cc => cc.ColorCollectionColorId == command.ColorCollectionColorId)
                .ConfigureAwait(false);

            // Without a match, nothing is removed and SaveChangesAsync is not called.
            if (customerColorCollectionColors != null)
            {
                context.CustomerColorCollectionColors.Remove(customerColorCollectionColors);
                // The removal only reaches the database at this save.
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
