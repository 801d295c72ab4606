/*
 * Blanks out a customer's name, address and contact fields and marks the customer inactive,
 * keeping the row itself in the user database.
 */
using System.Data.Entity;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class CleanCustomerCommandHandler : CommandHandler<UserDbContext, CleanCustomerCommand>
    {
        public CleanCustomerCommandHandler(IContextFactory<UserDbContext> userDbContextFactory) : base(userDbContextFactory)
        {
        }

        protected override void HandleInternal(CleanCustomerCommand command, UserDbContext context)
        {
            // Turning on automatic change detection makes SaveChanges notice the property
            // assignments below on the tracked customer.
            context.Configuration.AutoDetectChangesEnabled = true;

            // Find looks up by primary key; an unknown id returns null, and then nothing is
            // changed or saved.
            var customer = context.Customers.Find(command.Customer.CustomerId);
            if (customer != null)
            {
                //Clean all
                customer.Name = null;
                customer.OfficialName = null;
                customer.City = null;
                customer.ZipCode = null;
                customer.Phone = null;
                customer.Fax = null;
                customer.Email = null;
                customer.Contact = null;
                customer.StreetAddress = null;
                customer.Comment = null;
                customer.Active = false;

                context.SaveChanges();
            }
        }
    }
}
