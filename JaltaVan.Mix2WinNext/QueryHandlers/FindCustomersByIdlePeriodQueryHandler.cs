/*
 * Finds active customers that have had no delivery since a given start date, skips the customer
 * named "NoCust", and returns them untracked.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindCustomersByIdlePeriodQueryHandler : QueryHandler<UserDbContext, FindCustomersByIdlePeriodQuery, IList<Customer>>
    {
        public FindCustomersByIdlePeriodQueryHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override IList<Customer> HandleInternal(UserDbContext context, FindCustomersByIdlePeriodQuery query)
        {
            // A customer with no delivery rows at all also qualifies, because Any is false for
            // them. A delivery dated exactly on IdlePeriodStartDate counts as activity because the
            // test is >=.
            return context.Customers.AsNoTracking()
                .Where(c => c.Active && c.Name != "NoCust"
                    && !c.OrderDeliveryCustomers.Any(odc => odc.Delivery.DeliveryDate >= query.IdlePeriodStartDate))
                .ToList();
        }
    }
}
