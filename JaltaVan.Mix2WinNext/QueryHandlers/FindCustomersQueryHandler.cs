/*
 * Loads active customers in name order for a customer search, narrowing the list with optional
 * colour filters taken from the query. Each filter set on the query adds an Include of the
 * customer's colour links and a condition that at least one link matches, so filters combine with
 * AND. Unless only customers with own colours are wanted, a customer named NoCust is saved when
 * absent and the query runs again.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindCustomersQueryHandler : QueryHandler<UserDbContext, FindCustomersQuery, IList<Customer>>
    {
        public FindCustomersQueryHandler(IContextFactory<UserDbContext> userDbContextFactory)
            : base(userDbContextFactory)
        {
        }

        protected override IList<Customer> HandleInternal(UserDbContext context, FindCustomersQuery q)
        {
            // The base query keeps only Active customers sorted by Name, and the later Where calls
            // keep this order.
            IQueryable<Customer> query = context.Customers
                    .AsNoTracking()
                    .Where(c => c.Active)
                    .OrderBy(c => c.Name)
                    .AsQueryable();

            if (q.OnlyCustomersWithOwnColors)
            {
                query = query
                    .Include(c => c.CustomerColorCollectionColors)
                    .Where(c => c.CustomerColorCollectionColors.Any());
            }

            if (q.ProductId != null)
            {
                query = query
                    .Include(c => c.CustomerColorCollectionColors)
                    .Where(c => c.CustomerColorCollectionColors.Any(cccc => cccc.ProductId == q.ProductId));
            }

            if (q.ColorCollectionId != null)
            {
                query = query
                    .Include(c => c.CustomerColorCollectionColors)
                    .Where(c => c.CustomerColorCollectionColors.Any(cccc => cccc.ColorCollectionColor.ColorCollectionId == q.ColorCollectionId));
            }
            
            if (q.ColorCollectionColorId != null)
            {
                query = query
                    .Include(c => c.CustomerColorCollectionColors)
                    .Where(c => c.CustomerColorCollectionColors.Any(cccc => cccc.ColorCollectionColorId == q.ColorCollectionColorId));
            }

            var customers = query.ToList();
            // After the insert check the query is executed a second time, so a saved NoCust row
            // shows up if it passes the same filters.
            if (!q.OnlyCustomersWithOwnColors)
            {
                EnsureNoCustIsAvailable(context, customers);
                customers = query.ToList();
            }

            return customers;
        }

        private static void EnsureNoCustIsAvailable(UserDbContext context, List<Customer> customers)
        {
            // Nothing is added when NoCust is already in the results or exists as an active row in
            // the database, even if the filters left it out of the list.
            if (customers.All(c => c.Name != "NoCust") && !context.Customers.Any(c => c.Active && c.Name == "NoCust"))
            {
                var noCust = new Customer
                {
                    Name = "NoCust",
                    Active = true
                };

                context.Customers.Add(noCust);
                context.SaveChanges();
            }
        }
    }
}
