/*
 * Soft-deletes a customer in the user database by clearing its Active flag instead of removing the
 * row.
 */
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DeleteCustomerCommandHandler : CommandHandler<UserDbContext, DeleteCustomerCommand>
    {
        public DeleteCustomerCommandHandler(IContextFactory<UserDbContext> userDbContextFactory) : base(userDbContextFactory)
        {
        }

        protected override void HandleInternal(DeleteCustomerCommand command, UserDbContext context)
        {
            // Change detection lets SaveChanges pick up the Active assignment on the tracked
            // customer.
            context.Configuration.AutoDetectChangesEnabled = true;

            var customer = context.Customers.SingleOrDefault(c => c.CustomerId == command.CustomerId);
            if (customer != null)
            {
                // The customer named "NoCust" is never deactivated; the method returns before any
                // change or save.
                if (customer.Name == "NoCust")
                {
                    return;
                }

                customer.Active = false;
                context.SaveChanges();
            }
        }
    }
}
