/*
 * Adds a new customer to the user database, always saving it as active whatever the command's
 * object held.
 */
using System.Data.Entity;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class CreateCustomerCommandHandler : CommandHandler<UserDbContext, CreateCustomerCommand>
    {
        public CreateCustomerCommandHandler(IContextFactory<UserDbContext> userDbContextFactory) : base(userDbContextFactory)
        {
        }

        protected override void HandleInternal(CreateCustomerCommand command, UserDbContext context)
        {
            context.Configuration.AutoDetectChangesEnabled = true;

            // Active is set before Add, so it is written as part of the insert.
            command.Customer.Active = true;
            context.Customers.Add(command.Customer);
            context.SaveChanges();
        }
    }
}
