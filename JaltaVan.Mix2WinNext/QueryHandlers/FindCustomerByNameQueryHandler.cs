/*
 * Finds an active customer whose name equals the query's name, returning the untracked entity or
 * null when none matches.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindCustomerByNameQueryHandler : QueryHandler<UserDbContext, GetCustomerByNameQuery, Customer>
    {
        public FindCustomerByNameQueryHandler(IContextFactory<UserDbContext> dbContextFactory) 
            : base(dbContextFactory)
        {
        }

        protected override Customer HandleInternal(UserDbContext context, GetCustomerByNameQuery input)
        {
            var customerDbContext = context.Customers;

            // Ordering by name does not separate customers with the same name, so with duplicates
            // any one of them may come back.
            return customerDbContext.AsNoTracking()
                .Where(e => e.Active)
                .OrderBy(e => e.Name)
                .FirstOrDefault(e => e.Name == input.CustomerName);
        }
    }
}
