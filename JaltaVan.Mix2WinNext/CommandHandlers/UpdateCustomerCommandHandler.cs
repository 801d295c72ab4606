/*
 * Synchronously overwrites a stored customer in the user database with the field values of the
 * customer object the command carries.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateCustomerCommandHandler : CommandHandler<UserDbContext, UpdateCustomerCommand>
    {
        public UpdateCustomerCommandHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Unlike the async handlers, this override takes the command first and the context second.
        /// </summary>
        protected override void HandleInternal(UpdateCustomerCommand command, UserDbContext context)
        {
            var customer = context.Customers.Find(command.Customer.CustomerId);
            if (customer != null)
            {
                // SetValues copies same-named scalar properties onto the tracked entity, so only
                // the changed ones are written. An unknown id leaves the database untouched.
                context.Entry(customer).CurrentValues.SetValues(command.Customer);
                context.SaveChanges();
            }
        }
    }
}
