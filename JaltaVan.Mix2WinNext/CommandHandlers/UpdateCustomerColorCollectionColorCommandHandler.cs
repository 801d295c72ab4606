/*
 * Moves every customer link of one colour collection colour in the user database. All link rows
 * for that colour are loaded first. They are then either deleted, or replaced by rows that point
 * at the command's customer. A single save at the end commits every removal and addition together.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    /// <summary>
    /// Gives a customer colour to another customer, or takes it from its customer when no customer is given.
    /// </summary>
    public class UpdateCustomerColorCollectionColorCommandHandler : AsyncCommandHandler<UserDbContext, UpdateCustomerColorCollectionColorCommand>
    {
        public UpdateCustomerColorCollectionColorCommandHandler(IContextFactory<UserDbContext> contextFactory) : base(contextFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, UpdateCustomerColorCollectionColorCommand command)
        {
            // All links are loaded, not just one, so a colour tied to several customers has each
            // link handled. An empty list leaves nothing to save.
            var customerColors = await context.CustomerColorCollectionColors
                .Where(cccc => cccc.ColorCollectionColorId == command.ColorCollectionColorId).ToListAsync().ConfigureAwait(false);
            if (!command.CustomerId.HasValue)
            {
                context.CustomerColorCollectionColors.RemoveRange(customerColors);
            }
            else
            {
                foreach (var customerColor in customerColors)
                {
                    // Each old row is removed and a new one is added, rather than changing
                    // CustomerId in place. For example, if the colour has links for customers 3
                    // and 5 and the command names customer 7, two rows for customer 7 are added,
                    // each keeping its old product and base paint ids.
                    context.CustomerColorCollectionColors.Remove(customerColor);
                    context.CustomerColorCollectionColors.Add(new Entities.User.CustomerColorCollectionColor
                    {
                        CustomerId = command.CustomerId.Value,
                        ColorCollectionColorId = customerColor.ColorCollectionColorId,
                        ProductId = customerColor.ProductId,
                        ProductBasepaintId = customerColor.ProductBasepaintId
                    });
                }
            }

            // One save covers both branches, so the removals and additions reach the database in a
            // single call.
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }
}
