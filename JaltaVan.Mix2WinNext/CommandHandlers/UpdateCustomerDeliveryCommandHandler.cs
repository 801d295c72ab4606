/*
 * Reassigns a delivery to another customer in the user database. The order-delivery-customer row
 * found for the delivery id is swapped for a new one that keeps the order and delivery but takes
 * the command's customer.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateCustomerDeliveryCommandHandler : AsyncCommandHandler<UserDbContext, UpdateCustomerDeliveryCommand>
    {
        public UpdateCustomerDeliveryCommandHandler(IContextFactory<UserDbContext> contextFactory) : base(contextFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, UpdateCustomerDeliveryCommand command)
        {
            // Only the first row for the delivery is handled; any further rows with the same
            // delivery id are left unchanged.
            var orderDelivery = await context.OrderDeliveryCustomers
                .FirstOrDefaultAsync(odc => odc.DeliveryId == command.Delivery.DeliveryId).ConfigureAwait(false);
            if (orderDelivery != null)
            {
                // The old row is removed and a new one is added rather than edited in place, and
                // both changes go out in the single save below. If no row exists for the delivery,
                // nothing is saved.
                context.OrderDeliveryCustomers.Remove(orderDelivery);
                context.OrderDeliveryCustomers.Add(new Entities.User.OrderDeliveryCustomer
                {
                    OrderId = orderDelivery.OrderId,
                    DeliveryId = orderDelivery.DeliveryId,
                    CustomerId = command.Customer.CustomerId
                });
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
